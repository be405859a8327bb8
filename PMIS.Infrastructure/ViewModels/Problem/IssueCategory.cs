/*
 * Lookup entry for an issue category: a numeric ID, a display Name, and a RowOrder integer that
 * defaults to 0.
 */
namespace PMIS.Infrastructure.ViewModels.Problem
{
    public   class IssueCategory
    {
        #region Properties

        public int ID { get; set; }

        public string Name { get; set; }

        public int RowOrder { get; set; }
        #endregion Properties
    }
}
