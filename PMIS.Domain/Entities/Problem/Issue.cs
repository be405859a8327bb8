/*
 * EF Core entity in prj.Issue: a problem raised on a project and work package by a user for a
 * company. It is classified by category, priority, status and type, with dates in both Gregorian
 * and Shamsi form and an optional attached letter file. Its Solutions hold the planned responses.
 */
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Problem
{
    [Table("Issue", Schema = "prj")]
    public class Issue
    {
        /// <summary>
        /// Solutions starts as an empty set so a new issue can take solutions before it is saved.
        /// </summary>
        public Issue()
        {
            this.Solutions = new HashSet<Solution>();
        }

        /// <summary>
        /// In the table the key column is named IssueID while the property stays ID; the other prj
        /// tables follow the same pattern.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("IssueID")]
        public int ID { get; set; }

        [Column("IssueGUID")]
        public Guid GUID { get; set; }
        public int ProjectID { get; set; }
        public int WorkPackageID { get; set; }
        public int UserID { get; set; }
        public int RaisedByCompanyID { get; set; }
        /// <summary>
        /// Category, priority, status and type are bare IDs with no navigation here, so loading an
        /// issue does not bring their names along.
        /// </summary>
        public int IssueCategoryID { get; set; }
        public int IssuePriorityID { get; set; }
        public int IssueStatusID { get; set; }
        public int IssueTypeID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Cause { get; set; }
        public DateTime RaiseDate { get; set; }

        /// <summary>
        /// Ten characters hold a Shamsi date written yyyy/MM/dd: a four-digit year, a two-digit
        /// month and day, and two slashes.
        /// </summary>
        [StringLength(10)]
        public string RaiseShamsiDate { get; set; }
        public DateTime CreateDate { get; set; }

        [StringLength(10)]
        public string CreateShamsiDate { get; set; }
        public bool isEscalated { get; set; }
        public string FileName { get; set; }
        public string FileTitle { get; set; }
        public string FileLetterNumber { get; set; }
        public DateTime? FileLetterDate { get; set; }

        [StringLength(10)]
        public string FileLetterShamsiDate { get; set; }
        public int? FileLetterTypeID { get; set; }

        public virtual Project Project { get; set; }
        public virtual WorkPackage WorkPackage { get; set; }
        public virtual Athuntication.User User { get; set; }
        public virtual Company RaisedByCompany { get; set; }
        public virtual ICollection<Solution> Solutions { get; set; }
    }
}
