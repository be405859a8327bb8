/*
 * Describes one user-project row: user name, project ID and name, and a software name without its
 * ID.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.UserProject
{
    public class UserProject
    {
        public int ID { get; set; }
        public string UserName { get; set; }
        public int ProjectID { get; set; }
        public string ProjectName { get; set; }
        public string SoftwareName { get; set; }
    }
}
