/*
 * EF Core entity for authbase.SoftwareForms. Each form belongs to one Software through SoftwareID,
 * which naming convention pairs with the Software navigation, and the form owns a set of
 * SoftwareOperation rows, which starts empty on a new form.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Athuntication.AthunticationBaseTable
{
    [Table("SoftwareForms", Schema = "authbase")]
    public class SoftwareForm
    {
        public SoftwareForm()
        {
            SoftwareOperations = new HashSet<SoftwareOperation>();
        }
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        public int SoftwareID { get; set; }
        public string Name { get; set; }
        public virtual Software Software { get; set; }
        public virtual ICollection<SoftwareOperation> SoftwareOperations { get; set; }
    }
}
