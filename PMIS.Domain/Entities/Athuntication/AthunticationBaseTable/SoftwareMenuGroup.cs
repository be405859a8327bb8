/*
 * EF Core entity for authbase.SoftwareMenuGroups: a group of SoftwareMenu entries under one
 * Software, with its own names, route, icon and SortedItem order.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Athuntication.AthunticationBaseTable
{
    [Table("SoftwareMenuGroups", Schema = "authbase")]
    public class SoftwareMenuGroup
    {
        public SoftwareMenuGroup()
        {
            // An empty set rather than null on a new group, so menus can be added before saving.
            SoftwareMenus = new HashSet<SoftwareMenu>();
        }
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        public int SoftwareID { get; set; }
        public int SortedItem { get; set; }
        public string Name { get; set; }
        public string EnglishName { get; set; }
        public string RouteURL { get; set; }
        public string Icon { get; set; }
        public virtual Software Software { get; set; }
        public virtual ICollection<SoftwareMenu> SoftwareMenus { get; set; }
    }
}
