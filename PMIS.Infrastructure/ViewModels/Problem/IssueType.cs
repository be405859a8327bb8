/*
 * Lookup entry for an issue type, pairing a numeric ID with a display Name.
 */
namespace PMIS.Infrastructure.ViewModels.Problem
{
    public   class IssueType
    {
        #region Properties

        public int ID { get; set; }

        public string Name { get; set; }
        #endregion Properties
    }
}
