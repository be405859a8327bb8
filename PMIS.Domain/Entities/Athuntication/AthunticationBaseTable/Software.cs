/*
 * Maps a software entry in the authbase schema, with Name limited to 50 characters. The entry
 * groups roles, forms and menu groups, and it is the target of the UserProject and UserSoftware
 * links.
 */
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Athuntication.AthunticationBaseTable
{
    [Table("Softwares", Schema = "authbase")]
    public class Software
    {
        public Software()
        {
            // Each navigation set starts empty, so code can add children to a new software before
            // it is saved, without null checks.
            Roles = new HashSet<Role>();
            UserProjects = new HashSet<UserProject>();
            SoftwareForms = new HashSet<SoftwareForm>();
            UserSoftwares = new HashSet<UserSoftware>();
            SoftwareMenuGroups = new HashSet<SoftwareMenuGroup>();
        }
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        [StringLength(50)]
        public  string Name { get; set; }
        public virtual ICollection<Role>  Roles { get; set; }
        public virtual ICollection<UserProject> UserProjects { get; set; }
        public virtual ICollection<SoftwareForm> SoftwareForms { get; set; }
        public virtual ICollection<UserSoftware> UserSoftwares { get; set; }
        public virtual ICollection<SoftwareMenuGroup> SoftwareMenuGroups { get; set; }
    }

}
