/*
 * EF Core entity for table PanelMenu: a menu entry per language with a title, URL, icon, name and
 * route. ParrentID places it under a parent and SortedITem orders it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Menu
{
    [Table("PanelMenu")]
    public class PanelMenu
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        public int LanguageID { get; set; }
        public string MenuTitle { get; set; }
        public string MenuURL { get; set; }
        public int ParrentID { get; set; }
        public int SortedITem { get; set; }
        public string IconTitle { get; set; }
        public string Name { get; set; }
        public string RouteURL { get; set; }
    }
}
