/*
 * Links a well activity to its well by ID, GUID and name, and to its activity type by ID and name.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class WellActivity
    {
        public int ID { get; set; }
        public Guid? GUID { get; set; }

        public int WellID { get; set; }
        public Guid WellGUID { get; set; }
        public string WellName { get; set; }

        public int WellActivityTypeID { get; set; }
        public string WellActivityTypeName { get; set; }
        


    }
}
