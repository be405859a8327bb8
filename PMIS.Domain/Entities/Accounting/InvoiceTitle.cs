/*
 * Maps a named title in the acc schema that invoice details point to. Each title is tied to one
 * user type and carries an order, a wait day count, and active and final-step flags.
 */
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Accounting
{
    [Table("InvoiceTitle", Schema = "acc")]
    public class InvoiceTitle
    {
        public InvoiceTitle()
        {
            // The set starts empty so a new title has a usable collection before any details are
            // attached.
            InvoiceDetails = new HashSet<InvoiceDetail>();
        }

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        public string Name { get; set; }
        public int UserTypeID { get; set; }
        public int RowOrder { get; set; }
        public int WaitDay { get; set; }
        public bool isActive { get; set; }

        public bool isFinalStep { get; set; }



		public virtual UserType UserType { get; set; }
        public virtual ICollection<InvoiceDetail> InvoiceDetails { get; set; }
    }
}
