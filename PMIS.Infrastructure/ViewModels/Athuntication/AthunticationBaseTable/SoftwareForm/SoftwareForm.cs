/*
 * Holds one form together with the ID and name of its software.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareForm
{
    public class SoftwareForm
    {
        public int ID { get; set; }
        public int SoftwareID { get; set; }
        public string SoftwareName { get; set; }
        public string Name { get; set; }
    }
}
