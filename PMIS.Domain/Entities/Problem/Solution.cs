/*
 * EF Core entity in prj.Solution: a response to one Issue, owned by a responsible company. It has
 * a status, due and completion dates in Gregorian and Shamsi form, an optional forecast flag, a
 * user type name and an optional letter file. Its SolutionHistories keep the changes reported over
 * time.
 */
using PMIS.Domain.Entities.BaseTable;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Problem
{
    [Table("Solution", Schema = "prj")]
    public class Solution
    {
        /// <summary>
        /// Histories start as an empty set so a new solution can take them before saving.
        /// </summary>
        public Solution()
        {
            this.SolutionHistories = new HashSet<SolutionHistory>();
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("SolutionID")]
        public int ID { get; set; }

        [Column("SolutionGUID")]
        public Guid GUID { get; set; }
        public int IssueID { get; set; }
        public int ResponsibleCompanyID { get; set; }
        public int SolutionStatusID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// DueDate and CompletionDate are not nullable, so one left unset holds DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime DueDate { get; set; }

        [StringLength(10)]
        public string DueShamsiDate { get; set; }
        public bool CausingChange { get; set; }
        public DateTime CompletionDate { get; set; }

        [StringLength(10)]
        public string CompletionShamsiDate { get; set; }
        public bool? isForecast { get; set; }
        public string UserTypeName { get; set; }
        public string FileName { get; set; }
        public string FileTitle { get; set; }
        public string FileLetterNumber { get; set; }
        public DateTime? FileLetterDate { get; set; }

        [StringLength(10)]
        public string FileLetterShamsiDate { get; set; }
        public int? FileLetterTypeID { get; set; }

        public virtual Issue Issue { get; set; }
        public virtual Company ResponsibleCompany { get; set; }
        public virtual ICollection<SolutionHistory> SolutionHistories { get; set; }
    }
}
