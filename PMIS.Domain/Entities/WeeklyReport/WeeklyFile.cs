/*
 * Entity for the WeeklyFile table. It records one file attached to a weekly report through its
 * path, name and description, with a nullable section link and version number. WeeklyReportID is
 * required while SectionID may be null.
 */
using PMIS.Domain.Entities.BaseTable;
using PMIS.Domain.Entities.ProjectInfo;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.WeeklyReport
{
    [Table("WeeklyFile")]
    public class WeeklyFile
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("WeeklyFileID")]
        public int ID { get; set; }
        public int WeeklyReportID { get; set; }
        public int? SectionID { get; set; }
        [StringLength(350)]
        public string FilePath { get; set; }
        [StringLength(50)]
        public string FileName { get; set; }
        [StringLength(250)]
        public string FileDescription { get; set; }
        public int? FileVersion { get; set; }

        //navigation property
        public virtual Section Section { get; set; }
        public virtual WeeklyReport WeeklyReport { get; set; }

    }
}
