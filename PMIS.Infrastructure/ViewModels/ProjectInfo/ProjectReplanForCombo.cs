/*
 * Selection-list item for a replan: a RowNumber, GUID and Name, plus the draft and active flags so
 * a list can show each state.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class ProjectReplanForCombo
    {
        #region Properties
        public int RowNumber { get; set; }

        public bool isDraft { get; set; }
        public bool isActive { get; set; }
        public Guid GUID { get; set; }
        public string Name { get; set; }
        #endregion Properties


    }
}
