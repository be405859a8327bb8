/*
 * Holds a company with a nullable ID, a name, an abbreviation, a user type ID and name, and an
 * isDisable flag that falls back to false.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class Company
    {
        public int? ID { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public int UserTypeID { get; set; }
        public string UserTypeName { get; set; }
        public bool isDisable { get; set; }
    }
}
