/*
 * Holds one operation with its software and form, each given as ID plus name, plus a free-text
 * AlertNote string.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareOperation
{
    public class SoftwareOperation
    {
        public int ID { get; set; }
        public int SoftwareID { get; set; }
        public string SoftwareName { get; set; }
        public int SoftwareFormID { get; set; }
        public string SoftwareFormName { get; set; }
        public string Name { get; set; }
        public string AlertNote { get; set; }
    }
}
