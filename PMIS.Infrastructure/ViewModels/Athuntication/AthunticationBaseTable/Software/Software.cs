/*
 * Holds a software's integer ID and its name.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.Software
{
    public class Software
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
