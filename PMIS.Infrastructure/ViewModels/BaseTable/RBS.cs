/*
 * Holds an ID, an RBSNo string, a name and a nullable disabled flag.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class RBS
    {
        public int ID { get; set; }
        public string RBSNo { get; set; }
        public string Name { get; set; }
        public bool? RBSDisabled { get; set; }
    }
}
