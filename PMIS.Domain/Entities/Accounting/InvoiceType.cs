/*
 * Maps a named invoice type in the acc schema. Each invoice refers to one type by InvoiceTypeID,
 * and the Invoices set lists those invoices from this side.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Accounting
{
    [Table("InvoiceType", Schema = "acc")]
    public class InvoiceType
    {
        public InvoiceType()
        {
            Invoices = new HashSet<Invoice>();
        }
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }

        public string Name { get; set; }
        public virtual ICollection<Invoice> Invoices { get; set; }

    }
}
