/*
 * Maps a user type in the authbase schema. Users, projects, WR_Approved rows and
 * ProjectUserTypeSchedule rows refer to it, and each of these has its own collection, which the
 * constructor creates empty.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.WeeklyReport;

namespace PMIS.Domain.Entities.Athuntication.AthunticationBaseTable
{
    [Table("UserTypes", Schema = "authbase")]
    public class UserType
    {
        public UserType()
        {
            Users = new HashSet<User>();
            Projects = new HashSet<Project>();
            WR_Approveds = new HashSet<WR_Approved>();
            ProjectUserTypeSchedules = new HashSet<ProjectUserTypeSchedule>();
        }
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        [Required]
        [StringLength(50)]
        [Column("UserTypeName")]
        public string Name { get; set; }

        /// <summary>
        /// Nullable, so a user type may have no Version value.
        /// </summary>
        public int? Version { get; set; }
        public virtual ICollection<Project> Projects { get; set; }
        public virtual ICollection<User> Users { get; set; }
        public virtual ICollection<WR_Approved> WR_Approveds { get; set; }
        public virtual ICollection<ProjectUserTypeSchedule> ProjectUserTypeSchedules { get; set; }
    }
   
}
