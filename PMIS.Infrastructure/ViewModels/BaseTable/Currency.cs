/*
 * Holds a currency with a decimal ToRial value and no disabled flag.
 */
namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class Currency
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public decimal ToRial { get; set; }
    }
}
