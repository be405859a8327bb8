/*
 * Carries the criteria for filtering issues: a user and a project key, a priority id and three
 * flags. Unset values fall back to plain defaults: Guid.Empty, 0 or false.
 */
using  System;

namespace PMIS.Infrastructure.ViewModels.Problem
{
    public class FilterIssue
    {
        #region Properties

        public Guid UserGUID { get; set; }

        public Guid ProjectGUID { get; set; }

        public int IssuePriorityID { get; set; }

        public bool ShowOpenIssue { get; set; }

        public bool isEscalated { get; set; }

        public bool isMyTask { get; set; }
        #endregion Properties
    }
}
