/*
 * Maps a named group of projects in the prj schema, with a reporting link and title and optional
 * flags for which sections to show.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.ProjectInfo
{
    [Table("ProjectPortfolio", Schema = "prj")]
    public class ProjectPortfolio
    {
        /// <summary>
        /// Projects starts as an empty set, so membership can be built up before the portfolio is
        /// saved.
        /// </summary>
        public ProjectPortfolio()
        {
            Projects = new HashSet<Project>();
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("ID")]
        public int ID { get; set; }

        public string Name { get; set; }
        /// <summary>
        /// isActive cannot be null, unlike the four Show flags below, which can.
        /// </summary>
        public bool isActive { get; set; }

        public string PBIURL { get; set; }

        public string PBITitle { get; set; }
        /// <summary>
        /// A null Show flag is distinct from false, so callers must choose how null is read.
        /// </summary>
        public bool? ShowDrilling { get; set; }
        public bool? ShowWP { get; set; }
        public bool? ShowWBS { get; set; }
        public bool? ShowGallery { get; set; }


        public virtual ICollection<Project> Projects { get; set; }
    }
}
