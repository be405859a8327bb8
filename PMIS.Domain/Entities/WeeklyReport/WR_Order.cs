/*
 * Maps a material order tracked in a weekly report for a work package to WR_Order. Each row holds
 * the material's number and name, order type, supplier and Incoterms, and baseline and actual
 * dates for both ordering and delivery. Every date is stored as a date-only column beside a Shamsi
 * string of at most ten characters, and the class does not derive one from the other.
 */
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.WeeklyReport
{
    [Table("WR_Order")]
    public class WR_Order
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("WR_OrderID")]
        public int ID { get; set; }
        public int? WeeklyReportID { get; set; }
        public int? WorkPackageID { get; set; }
        [StringLength(50)]
        public string MaterialNo { get; set; }
        [StringLength(250)]
        public string MaterialName { get; set; }
        public int? OrderTypeID { get; set; }
        [StringLength(250)]
        public string Supplier { get; set; }
        [StringLength(250)]
        public string Incoterms { get; set; }
        /// <summary>
        /// The date TypeName keeps only the day, so any time part of the DateTime is dropped on
        /// save.
        /// </summary>
        [Column(TypeName = "date")]
        public DateTime? BaselineOrder { get; set; }
        [StringLength(10)]
        public string BaselineShamsiOrder { get; set; }
        [Column(TypeName = "date")]
        public DateTime? BaselineDeliver { get; set; }
        [StringLength(10)]
        public string BaselineShamsiDeliver { get; set; }

        [Column(TypeName = "date")]
        public DateTime? ActualOrder { get; set; }
        [StringLength(10)]
        public string ActualShamsiOrder { get; set; }
        [Column(TypeName = "date")]
        public DateTime? ActualDeliver { get; set; }
        [StringLength(10)]
        public string ActualShamsiDeliver { get; set; }
        public virtual OrderType OrderType { get; set; }
        public virtual WeeklyReport WeeklyReport { get; set; }
        public virtual WorkPackage WorkPackage { get; set; }
    }
}
