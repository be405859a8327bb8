/*
 * Lookup row for a drilling status with its category ID, sort order and an optional StepStatus.
 */
namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class WellDrillingStauts
    {
        public int ID { get; set; }
        public int WellDrillingStatusCategoryID { get; set; }
        public string Name { get; set; }
        public int? StepStatus { get; set; }
        public int RowOrder { get; set; }
    }
}
