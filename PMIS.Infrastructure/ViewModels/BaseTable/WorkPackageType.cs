/*
 * Holds a work package type with two nullable flags, IsWbs and WorkPackageTypeDisabled, each with
 * three states.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class WorkPackageType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool? IsWbs { get; set; }
        public bool? WorkPackageTypeDisabled { get; set; }
    }
}
