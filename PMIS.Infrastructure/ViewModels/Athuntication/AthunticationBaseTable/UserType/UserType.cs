/*
 * Defines two user-type shapes: one with a nullable Version, and UserTypeWithoutVerion, which
 * carries only ID and Name.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.UserType
{
    public class UserType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int? Version { get; set; }
    }
    public class UserTypeWithoutVerion
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
