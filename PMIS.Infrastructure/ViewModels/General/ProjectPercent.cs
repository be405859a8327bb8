/*
 * Holds chart data made of labels, four decimal series and a MaxData value.
 */
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.General
{
    public partial class ProjectPercent
    {
        public ProjectPercent()
        {
            // Every list starts empty rather than null, so items can be added at once, though a
            // setter can still replace one with null.
            Labels = new List<string>();
            ElementsPlan = new List<decimal>();
            ElementsExecutor = new List<decimal>();
            ElementsContractor = new List<decimal>();
            ElementsMC = new List<decimal>();
        }

        public int MaxData { get; set; } 
        public List<string> Labels { get; set; } 
        public List<decimal> ElementsPlan { get; set; } 
        public List<decimal> ElementsExecutor { get;  set; } 
        public List<decimal> ElementsContractor { get; set; } 
        public List<decimal> ElementsMC { get; set; } 
    }
}
