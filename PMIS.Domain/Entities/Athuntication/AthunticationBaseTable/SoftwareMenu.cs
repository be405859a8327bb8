/*
 * EF Core entity for authbase.SoftwareMenus: a menu entry inside one SoftwareMenuGroup, linked by
 * SoftwareMenuGroupID. It has two names, a route, an icon, a SortedItem sort key, and the
 * RoleSoftwareMenus rows that tie it to roles.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Athuntication.AthunticationBaseTable
{
    [Table("SoftwareMenus", Schema = "authbase")]
    public class SoftwareMenu
    {
        public SoftwareMenu()
        {
            // Starts empty, not null, so a new menu can take role links before it is saved.
            RoleSoftwareMenus = new HashSet<RoleSoftwareMenu>();
        }
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        public int SoftwareMenuGroupID { get; set; }
        public int SortedItem { get; set; }
        public string Name { get; set; }
        public string EnglishName { get; set; }
        public string RouteURL { get; set; }
        public string Icon { get; set; }
        public virtual SoftwareMenuGroup SoftwareMenuGroup { get; set; }
        public virtual ICollection<RoleSoftwareMenu> RoleSoftwareMenus { get; set; }
    }
}
