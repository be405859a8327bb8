/*
 * Carries only a well's GUID and name.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class WellForCombo
    {
        public Guid GUID { get; set; }
        public string Name { get; set; }
    }
}
