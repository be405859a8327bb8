/*
 * Entity for the WeeklyReport table and the parent row of a project's weekly report. It holds the
 * week number, the report number, the report date as both a date and a Shamsi string, and four
 * approval pairs (executor, contractor, MC, manager) of a nullable flag and a date string. Related
 * rows such as files, risks, KPIs, orders and approvals hang off it through collections, which the
 * constructor creates empty.
 */
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.WeeklyReport
{
    [Table("WeeklyReport")]
    public class WeeklyReport
    {
        /// <summary>
        /// Sets every child collection to an empty HashSet, so code that adds rows to a fresh
        /// report never meets a null collection. A HashSet also ignores a second add of the same
        /// object.
        /// </summary>
        public WeeklyReport()
        {
            this.WeeklyFiles = new HashSet<WeeklyFile>();
            this.WR_ChangeRequests = new HashSet<WR_ChangeRequest>();
            this.WR_Comments = new HashSet<WR_Comment>();
            this.WR_CriticalTasks = new HashSet<WR_CriticalTask>();
            this.WR_EngineeringDocuments = new HashSet<WR_EngineeringDocument>();
            this.WR_KPIs = new HashSet<WR_KPI>();
            this.WR_Orders = new HashSet<WR_Order>();
            this.WR_PaymentRequests = new HashSet<WR_PaymentRequest>();
            this.WR_Problems = new HashSet<WR_Problem>();
            this.WR_ProjectMilestones = new HashSet<WR_ProjectMilestone>();
            this.WR_Risks = new HashSet<WR_Risk>();
            this.WR_WeeklyProgressForecasts = new HashSet<WR_WeeklyProgressForecast>();
            this.WR_WorkPackages = new HashSet<WR_WorkPackage>();
            this.ProjectReports = new HashSet<ProjectReport>();
            this.WR_Approveds = new HashSet<WR_Approved>();
        }        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("WeeklyReportID")]
        public int ID { get; set; }
        /// <summary>
        /// Unlike ID, this has no database-generation attribute, so the stored value is whatever
        /// the caller assigns before saving.
        /// </summary>
        [Column("WeeklyReportGuid")]
        public Guid GUID { get; set; }
        public int ProjectID { get; set; }
        public int WeekNo { get; set; }
        [StringLength(50)]
        public string WeeklyReportNo { get; set; }
        [Column(TypeName = "date")]
        public DateTime? ReportDate { get; set; }
        [StringLength(10)]
        public string ReportShamsiDate { get; set; }
        /// <summary>
        /// CreateDate is kept as a ten-character string, the same width as the Shamsi date fields,
        /// rather than as a DateTime.
        /// </summary>
        [StringLength(10)]
        public string CreateDate { get; set; }
        /// <summary>
        /// Each approval flag is a nullable bool, so it has three states (null, true, false). Each
        /// flag is paired with a ten-character date string.
        /// </summary>
        public bool? ExecutorApproved { get; set; }
        [StringLength(10)]
        public string ExecutorApproveDate { get; set; }
        public bool? ContractorApproved { get; set; }
        [StringLength(10)]
        public string ContractorApproveDate { get; set; }
        public bool? MCApproved { get; set; }
        [StringLength(10)]
        public string MCApproveDate { get; set; }
        public bool? ManagerApproved { get; set; }
        [StringLength(10)]
        public string ManagerApproveDate { get; set; }

        //navigation property
        public virtual Project Project { get; set; }
        public virtual ICollection<WeeklyFile> WeeklyFiles { get; set; }
        public virtual ICollection<WR_ChangeRequest> WR_ChangeRequests { get; set; }
        public virtual ICollection<WR_Comment> WR_Comments { get; set; }
        public virtual ICollection<WR_CriticalTask> WR_CriticalTasks { get; set; }
        public virtual ICollection<WR_EngineeringDocument> WR_EngineeringDocuments { get; set; }
        public virtual ICollection<WR_KPI> WR_KPIs { get; set; }
        public virtual ICollection<WR_Order> WR_Orders { get; set; }
        public virtual ICollection<WR_PaymentRequest> WR_PaymentRequests { get; set; }
        public virtual ICollection<WR_Problem> WR_Problems { get; set; }
        public virtual ICollection<WR_ProjectMilestone> WR_ProjectMilestones { get; set; }
        public virtual ICollection<WR_Risk> WR_Risks { get; set; }
        public virtual ICollection<WR_WeeklyProgressForecast> WR_WeeklyProgressForecasts { get; set; }
        public virtual ICollection<WR_WorkPackage> WR_WorkPackages { get; set; }
        public virtual ICollection<ProjectReport> ProjectReports { get; set; }
        public virtual ICollection<WR_Approved> WR_Approveds { get; set; }
    }
}
