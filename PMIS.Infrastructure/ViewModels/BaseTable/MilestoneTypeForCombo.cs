/*
 * Reduces a milestone type to its nullable GUID and name, with no integer ID.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class MilestoneTypeForCombo
    {
        public Guid? GUID { get; set; }
        public string Name { get; set; }
    }
}
