/*
 * Models well milestone progress. The types cover the stored per-report row and a grid row that
 * pairs baseline and actual finishes with evidence documents and download links. They also include
 * an export row of display columns, a container with report state and a comment, and a filter for
 * selecting rows. Dates appear both as nullable DateTime and as separate strings, and nothing here
 * keeps the two in step.
 */
using System;
using System.Collections.Generic;

namespace PMIS.Infrastructure.ViewModels.Drill
{
    public partial class WellMilestoneProgress
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public int WellMilestoneID { get; set; }
        public string WellMilestoneName { get; set; }
        public int ProjectReportID { get; set; }
        public string ShmasiFinish { get; set; }
        public DateTime? Finish { get; set; }
        public string EvidencePath { get; set; }
        public string EvidenceFileName { get; set; }
        public bool isForecast { get; set; }
        public int UserTypeVersion { get; set; }

    }


    public partial class WellMilestoneProgressForGrid
    {
        /// <summary>
        /// GUID and MilestoneBaselineGuid are strings, unlike the Guid-typed WellGUID and
        /// WellMilestonGUID below, so comparing them needs parsing or matching string formats.
        /// </summary>
        public string GUID { get; set; }
        public string MilestoneBaselineGuid { get; set; }
        public int WellMilestoneID { get; set; }
        public string WellMilestoneName { get; set; }
        public DateTime? BaselineFinish { get; set; }
        public string BaselineShamsiFinish { get; set; }
        public DateTime? Finish { get; set; }
        public string ShamsiFinish { get; set; }
        public string ActualFinish { get; set; }
        /// <summary>
        /// SavedDocument and NewDocument are separate slots, as are their download URLs, so a row
        /// can hold both a stored file and a newly supplied one.
        /// </summary>
        public string SavedDocument { get; set; }
        public string NewDocument { get; set; }
        public bool IsDone { get; set; }
        public string NewDownloadURL { get; set; }
        public string SavedDownloadURL { get; set; }
        public string FinalDownloadURL { get; set; }
        public bool NotStarted { get; set; }
        public int WellMilestoneTypeCategoryID { get; set; }
        public string WellMilestoneTypeCategoryName { get; set; }
        public string WellName { get; set; }
        public Guid WellGUID { get; set; }
        public int RowOrder { get; set; }
        public int WellMilestoneTypeID { get; set; }
        public Guid WellMilestonGUID { get; set; }
        public string WellMilestoneTypeDescription { get; set; }
    }
    public partial class WellMilestoneProgressForExport
    {
        public string WellMilestoneTypeCategoryName { get; set; }
        public string WellName { get; set; }
        public string WellMilestoneName { get; set; }
        public string BaselineShamsiFinish { get; set; }
        public DateTime? BaselineFinish { get; set; }
        public string ShamsiFinish { get; set; }
        public DateTime? Finish { get; set; }
        public string ActualFinish { get; set; }
    }

    public partial class WellMilestoneProgressGeneral
    {
        public int ViewForUserTypeID { set; get; }
        public Guid UserGUID { set; get; }
        public Guid WeeklyReportGUID { set; get; }
        public bool WeekIsClose { set; get; }

        /// <summary>
        /// Null until assigned.
        /// </summary>
        public List<WellMilestoneProgressForGrid> WellMilestoneProgresses { get; set; }

        public string Comment { set; get; }
    }


    public partial class FilterWellMilestoneProgress
    {
        public Guid UserGUID { set; get; }
        public Guid ProjectGUID { set; get; }
        public Guid WeeklyReportGUID { set; get; }
        /// <summary>
        /// ToDate is a string, not a DateTime, so its format is whatever the caller passes.
        /// </summary>
        public string ToDate { set; get; }
        public int ViewForUserTypeID { set; get; }
        /// <summary>
        /// ShowAll and WellMilestoneTypeCategoryID are plain value types, so an unset filter sends
        /// false and 0 rather than null.
        /// </summary>
        public bool ShowAll { set; get; }
        public int WellMilestoneTypeCategoryID { set; get; }
    }
}
