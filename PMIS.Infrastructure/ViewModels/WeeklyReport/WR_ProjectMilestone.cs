/*
 * Defines the milestone shapes used by weekly reports. These are a stored row per milestone, a
 * grid row that flattens category, baseline, finish and document-link data for display, and an
 * export row with only the printable columns. Alongside them sit a wrapper carrying a report's
 * grid rows with user and week state, a history row per report, and a filter of inputs for loading
 * milestones. The classes hold data only, and no class refers to another except
 * WR_ProjectMilestoneGeneral, whose list holds grid rows.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WR_ProjectMilestone
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public int? WeeklyReportID { get; set; }
        public int? ProjectMilestoneID { get; set; }
        public DateTime? ActualFinish { get; set; }
        public string ActualShmasiFinish { get; set; }
        public DateTime? ForecastFinish { get; set; }
        public string ForecastShamsiFinish { get; set; }
        public string EvidencePath { get; set; }
        public string EvidenceFileName { get; set; }
        public int? MilestoneVersion { get; set; }

    }
    /// <summary>
    /// GUIDs are strings in this class rather than Guid, so an empty or malformed value is not
    /// caught by the type; CGuid can turn such text into Guid.Empty.
    /// </summary>
    public class WR_ProjectMilestoneForGrid
    {
        public string GUID { get; set; }
        public string ProjectMilestoneGUID { get; set; }
        public string MilestoneBaselineGuid { get; set; }
        public int MilestoneCategoryID { get; set; }
        public string MilestoneCategoryName { get; set; }
        public int MilestoneSubCategoryID { get; set; }
        public string MilestoneSubCategoryName { get; set; }
        public string MilestoneTypeName { get; set; }
        public int ProjectMilestoneID { get; set; }
        public string MilestoneTitle { get; set; }
        public DateTime? BaselineFinish { get; set; }
        public string BaselineShamsiFinish { get; set; }
        public DateTime? Finish { get; set; }
        public string ShamsiFinish { get; set; }
        /// <summary>
        /// ActualFinish is a string here while WR_ProjectMilestone.ActualFinish is a DateTime?, so
        /// values must be converted when moving between the two.
        /// </summary>
        public string ActualFinish { get; set; }  
        public string SavedDocument { get; set; }
        public string NewDocument { get; set; }  
        public bool IsDone { get; set; }
        public string NewDownloadURL { get; set; }
        public string SavedDownloadURL { get; set; }
        public string FinalDownloadURL { get; set; }
        public bool NotStarted { get; set; }
        public string MilestoneTypeEnglishName { get; set; }
        public bool? CheckValidation { get; set; }


    }
    /// <summary>
    /// If a list of these is passed to ToDataTable, each property becomes a column, the DateTime?
    /// fields become DateTime columns and null ones DBNull cells.
    /// </summary>
    public class WR_ProjectMilestoneForExport
    {       
        public string MilestoneCategoryName { get; set; }       
        public string MilestoneSubCategoryName { get; set; }        
        public string MilestoneTypeName { get; set; }    
        public string MilestoneTitle { get; set; }     
        public string BaselineShamsiFinish { get; set; }
        public DateTime? BaselineFinish { get; set; }    
        public string ShamsiFinish { get; set; }
        public DateTime? Finish { get; set; }     
        public string ActualFinish { get; set; }
    }
    public class WR_ProjectMilestoneGeneral
    {
        public int ViewForUserTypeID { get; set; }
        public Guid UserGUID { get; set; }
        public Guid WeeklyReportGUID { get; set; }
        public bool WeekIsClose { get; set; }
        /// <summary>
        /// Has no initializer, so it is null until set.
        /// </summary>
        public System.Collections.Generic.List<WR_ProjectMilestoneForGrid> WR_ProjectMilestones { get; set; }
        public string Comment { get; set; }
    }
    public class ViewProjectMilestonHistory
    {
        public int ReportNO { get; set; }
        public DateTime? BaselineFinish { get; set; }
        public string BaselineShamsiFinish { get; set; }
        public string FinishShamsiValue { get; set; }
        public DateTime? FinishValue { get; set; }
        public bool DateISForecast { get; set; }
    }

    /// <summary>
    /// ToDate is text rather than a DateTime, so its format is left to the caller.
    /// </summary>
    public class FilterWR_ProjectMilestone
    {
        public Guid UserGUID { get; set; }
        public Guid ProjectGUID { get; set; }
        public Guid WeeklyReportGUID { get; set; }
        public string ToDate { get; set; }
        public bool IsWBS { get; set; }
        public int ViewForUserTypeID { get; set; }
        public bool ShowAll { get; set; }   
    }

}
