/*
 * Links a well to reservoirs, each row with a selection flag, and groups them under an optional
 * well GUID with one TargerReservoirID.
 */
using System;
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class WellReservoir
    {
        public int ID { set; get; }
        public Guid? GUID { set; get; }
        public Guid WellGUID { get; set; }
        public string WellName { get; set; }
        public int ReservoirID { set; get; }
        public string ReservoirName { set; get; }
        public bool isSelected { set; get; }
        public int TargerReservoirID { set; get; }
    }

    public partial class GeneralWellReservoir
    {
        public Guid? WellGUID { set; get; }
        public List<WellReservoir> WellReservoirs { set; get; }
        /// <summary>
        /// A plain int, so it is 0 when unset.
        /// </summary>
        public int TargerReservoirID { set; get; }
    }
}
