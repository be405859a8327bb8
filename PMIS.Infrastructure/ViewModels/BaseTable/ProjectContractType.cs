/*
 * Holds a contract type ID and name, with no disabled flag.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class ProjectContractType
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
