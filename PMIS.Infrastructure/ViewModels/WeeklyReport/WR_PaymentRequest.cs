/*
 * Tracks one payment request of a weekly report through request, approval and payment, each stage
 * with its own amount and date pair, plus document numbers and a version.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WR_PaymentRequest
    {
        public int ID { get; set; }
        public int? WeeklyReportID { get; set; }
        public int? WorkPackageID { get; set; }
        /// <summary>
        /// Unlike WeeklyReportID and WorkPackageID, PaymentTypeID is not nullable and reads 0 when
        /// unset.
        /// </summary>
        public int PaymentTypeID { get; set; }
        public string DocumentNo { get; set; }
        public DateTime? DocumentDate { get; set; }
        public string DocumentShamsiDate { get; set; }
        public decimal? RequestAmount { get; set; }
        public DateTime? RequestDate { get; set; }
        public string RequestShamsiDate { get; set; }
        public decimal? ApprovedAmount { get; set; }
        public DateTime? ApprovedDate { get; set; }
        public string ApprovedShamsiDate { get; set; }
        public decimal? PaidAmount { get; set; }
        public DateTime? PaidDate { get; set; }
        public string PaidShamsiDate { get; set; }
        public string PaidDocumentNo { get; set; }
        public int? PaymentVersion { get; set; }
    }
}
