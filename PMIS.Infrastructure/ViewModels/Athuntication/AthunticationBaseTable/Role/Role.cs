/*
 * Holds one role together with its software's ID and name.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.Role
{
    public class Role
    {
        public int ID { get; set; }
        public int SoftwareID { get; set; }
        public string SoftwareName { get; set; }
        public string Name { get; set; }
    }
}
