/*
 * Maps a payment request for a work package, reported in a weekly report, to WR_PaymentRequest. It
 * follows the request through three stages (request, approval and payment), each with an amount, a
 * date and a Shamsi date. It also holds the source document's number and dates and a paid document
 * number.
 */
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.WeeklyReport
{
    [Table("WR_PaymentRequest")]
    public class WR_PaymentRequest
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("WR_PaymentRequestID")]
        public int ID { get; set; }

        public int? WeeklyReportID { get; set; }
        public int? WorkPackageID { get; set; }
        /// <summary>
        /// PaymentTypeID is a non-nullable int, so unlike the report and work package links, every
        /// row must name a payment type.
        /// </summary>
        public int PaymentTypeID { get; set; }
        [StringLength(50)]
        public string DocumentNo { get; set; }
        [Column(TypeName = "date")]
        public DateTime? DocumentDate { get; set; }
        [StringLength(10)]
        public string DocumentShamsiDate { get; set; }
        public decimal? RequestAmount { get; set; }
        [Column(TypeName = "date")]
        public DateTime? RequestDate { get; set; }
        [StringLength(10)]
        public string RequestShamsiDate { get; set; }
        /// <summary>
        /// The approved and paid amounts are separate nullable decimals, and nothing here ties them
        /// to RequestAmount.
        /// </summary>
        public decimal? ApprovedAmount { get; set; }
        [Column(TypeName = "date")]
        public DateTime? ApprovedDate { get; set; }
        [StringLength(10)]
        public string ApprovedShamsiDate { get; set; }
        public decimal? PaidAmount { get; set; }
        [Column(TypeName = "date")]
        public DateTime? PaidDate { get; set; }
        [StringLength(10)]
        public string PaidShamsiDate { get; set; }
        [StringLength(50)]
        public string PaidDocumentNo { get; set; }
        public int? PaymentVersion { get; set; }
        public virtual PaymentType PaymentType { get; set; }
        public virtual WeeklyReport WeeklyReport { get; set; }
        public virtual WorkPackage WorkPackage { get; set; }
    }
}
