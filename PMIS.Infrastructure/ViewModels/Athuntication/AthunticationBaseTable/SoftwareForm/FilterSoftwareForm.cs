/*
 * Holds form search criteria; SoftwareID and the name string may each be null.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareForm
{
    public class FilterSoftwareForm
    {
        public int? SoftwareID { get; set; }
        public string SoftwareFormName { get; set; }
    }
}
