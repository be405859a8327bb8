/*
 * Holds an ID and name; MCCompanyDisabled is nullable, so null is distinct from false.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class MCCompany
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public bool? MCCompanyDisabled { get; set; }
    }
}
