/*
 * Holds operation search criteria; SoftwareID and SoftwareFormID are nullable, so either can be
 * left unset.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareOperation
{
    public class FilterSoftwareOperation
    {
        public int? SoftwareID { get; set; }
        public int? SoftwareFormID { get; set; }
        public string OperationName { get; set; }
    }
}
