/*
 * EF Core entity in prj.SolutionHistory: one entry in a solution's record, written against a
 * project report by a user. It captures the status, the completion date in Gregorian and Shamsi
 * form, a forecast flag and a description at that point.
 */
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Problem
{
    [Table("SolutionHistory", Schema = "prj")]
    public class SolutionHistory
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("SolutionHistoryID")]
        public int ID { get; set; }

        /// <summary>
        /// As in the other prj tables, the key and GUID map to columns prefixed with the table
        /// name.
        /// </summary>
        [Column("SolutionHistoryGUID")]
        public Guid GUID { get; set; }
        public int SolutionID { get; set; }
        public int ProjectReportID { get; set; }
        public int UserID { get; set; }
        public int SolutionStatusID { get; set; }
        public DateTime CompletionDate { get; set; }

        [StringLength(10)]
        public string CompletionShamsiDate { get; set; }
        public bool isForecast { get; set; }
        public string Description { get; set; }

        public virtual Solution Solution { get; set; }
        public virtual ProjectReport ProjectReport { get; set; }
        public virtual Athuntication.User User { get; set; }
    }
}
