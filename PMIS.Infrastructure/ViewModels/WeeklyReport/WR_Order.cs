/*
 * Holds one material order line of a weekly report: material, order type, supplier and Incoterms,
 * with baseline and actual dates for ordering and delivery.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public class WR_Order
    {
        public int ID { get; set; }
        public int? WeeklyReportID { get; set; }
        public int? WorkPackageID { get; set; }
        public string MaterialNo { get; set; }
        public string MaterialName { get; set; }
        public int? OrderTypeID { get; set; }
        public string Supplier { get; set; }
        public string Incoterms { get; set; }
        /// <summary>
        /// Every DateTime? here has a Shamsi string partner; both are plain properties, so callers
        /// keep them consistent.
        /// </summary>
        public DateTime? BaselineOrder { get; set; }
        public string BaselineShamsiOrder { get; set; }
        public DateTime? BaselineDeliver { get; set; }
        public string BaselineShamsiDeliver { get; set; }
        public DateTime? ActualOrder { get; set; }
        public string ActualShamsiOrder { get; set; }
        public DateTime? ActualDeliver { get; set; }
        public string ActualShamsiDeliver { get; set; }
    }
}
