/*
 * Maps drillbase.WellHole, one section of a well drilled with a given hole size, casing and hole
 * type. It records start, end, entry and approval moments, plus the depth and non-productive time
 * for the section.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.DrillBase
{
    [Table("WellHole", Schema = "drillbase")]
    public class WellHole
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public int WellID { get; set; }
        public int HoleID { get; set; }
        public int CasingID { get; set; }
        public int HoleTypeID { get; set; }
        
        public decimal HoleDepthEnd { get; set; }
        /// <summary>
        /// Each moment is kept as a nullable DateTime and a separate Shamsi date string; start and
        /// end also have a nullable TimeSpan. Nothing in this class derives one from another, so
        /// writers must set them all together.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public string StartShamsiDate { get; set; }
        public TimeSpan? StartTime { get; set; }
        public DateTime? EndDate { get; set; }
        public string EndShamsiDate { get; set; }
        public TimeSpan? EndTime { get; set; }
        public decimal RealExactDepth { get; set; }
        public int NonProductiveTime { get; set; }
        public DateTime? EntryDate { get; set; }
        public string EntryShamsiDate { get; set; }
        public DateTime? ApproveDate { get; set; }
        public string ApproveShamsiDate { get; set; }
        public bool? isApprove { get; set; }

        public virtual Hole Hole { get; set; }
        public virtual Casing Casing { get; set; }
        public virtual HoleType HoleType { get; set; }
        public virtual Well Well { get; set; }
    }
}
