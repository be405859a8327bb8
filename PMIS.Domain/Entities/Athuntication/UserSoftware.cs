/*
 * Join row in the Auth schema that links one user to one software. It has no Key attribute, so ID
 * becomes the key by naming convention.
 */
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Athuntication
{
    [Table("UserSoftwares", Schema = "Auth")]
    public class UserSoftware
    {
        
        public int ID { get; set; }
        public int UserID { get; set; }
        public int SoftwareID { get; set; }
        public virtual User User { get; set; }
        public virtual Software Software { get; set; }


    }
}
