/*
 * Describes one user-operation row: software, form and operation each given as ID plus name, a
 * project name with no project ID, and a Granted flag.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.UserOperation
{
    public class UserOperation
    {
        public int ID { get; set; }
        public string UserName { get; set; }
        public int SoftwareID { get; set; }
        public string SoftwareName { get; set; }
        public int SoftwareFormID { get; set; }
        public string SoftwareFormName { get; set; }
        public int SoftwareOperationID { get; set; }
        public string SoftwareOperationName { get; set; }
        public string ProjectName { get; set; }
        public bool Granted { get; set; }
    }
}
