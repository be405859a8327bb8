/*
 * Maps the dbo.Area lookup table that projects refer to. The constructor starts Projects as an
 * empty set, so a new area can collect projects before it is saved.
 */
using PMIS.Domain.Entities.ProjectInfo;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.BaseTable
{
    [Table("Area", Schema = "dbo")]
    public class Area
    {
        public Area()
        {
            Projects = new HashSet<Project>();
        }

        /// <summary>
        /// AreaID is an identity column, so it stays 0 on a new Area until the database assigns it
        /// on insert.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("AreaID")]
        public int ID { get; set; }
        [Required]
        [StringLength(100)]
        [Column("AreaName")]
        public string Name { get; set; }
        public bool? AreaDisabled { get; set; }

        public virtual ICollection<Project> Projects { get; set; }
    }
}
