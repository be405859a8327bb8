/*
 * One replan of a project: who made it, a name, the work package baseline number it uses, start,
 * end and Applay dates, a note, and draft and active flags. Each date is a non-nullable DateTime,
 * which defaults to DateTime.MinValue, stored beside a string form.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class ProjectReplan
    {
        #region Properties

        /// <summary>
        /// GUID is nullable while ProjectGUID and UserGUID are not; those two default to Guid.Empty
        /// when unset.
        /// </summary>
        public Guid? GUID { get; set; }
        public Guid ProjectGUID { get; set; }
        public Guid UserGUID { get; set; }
        public string Name { get; set; }
        public int WpBaselineNo { get; set; }
        public string StartShamsiDate { get; set; }
        public DateTime StartDate { get; set; }
        public string EndShamsiDate { get; set; }
        public DateTime EndDate { get; set; }
        public string ApplayShamsiDate { get; set; }
        public DateTime ApplayDate { get; set; }
        public string Note { get; set; }
        public bool isDraft { get; set; }
        public bool isActive { get; set; }

        #endregion Properties
    }
}
