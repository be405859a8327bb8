/*
 * Reduces a work package type to ID and Name, dropping both flags.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class WorkPackageTypeForCombo
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
