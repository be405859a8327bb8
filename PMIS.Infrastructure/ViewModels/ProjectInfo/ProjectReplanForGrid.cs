/*
 * Grid row for a replan with the user's full name and the dates as DateTime and string pairs. Here
 * the Applay date appears only as a string, and the baseline number is spelled WpBaseLineNo rather
 * than WpBaselineNo as in ProjectReplan.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class ProjectReplanForGrid
    {
        #region Properties

        public Guid GUID { get; set; }
        public string Name { get; set; }
        public DateTime StartDate { get; set; }
        public string StartShamsiDate { get; set; }
        public string EndShamsiDate { get; set; }
        public DateTime EndDate { get; set; }
        public string ApplayShamsiDate { get; set; }
        public bool isDraft { get; set; }
        public bool isActive { get; set; }
        public int WpBaseLineNo { get; set; }
        public string UserFullName { get; set; }

        #endregion Properties
    }
}
