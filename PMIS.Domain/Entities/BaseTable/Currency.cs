/*
 * Maps base.Currency, a named currency carrying a ToRial decimal, together with the projects and
 * invoice detail lines that use it. The constructor starts both collections empty.
 */
using PMIS.Domain.Entities.Accounting;
using PMIS.Domain.Entities.ProjectInfo;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.BaseTable
{
    [Table("Currency", Schema = "base")]
    public class Currency
    {
        public Currency()
        {
            Projects = new HashSet<Project>();
            InvoiceDetails = new HashSet<InvoiceDetail>();
        }

        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("ID")]
        public int ID { get; set; }
        [Required]
        [StringLength(50)]
        [Column("CurrencyName")]
        public string Name { get; set; }
        /// <summary>
        /// Non-nullable decimal, so every currency row stores a ToRial value. It is 0 on a new
        /// instance until set.
        /// </summary>
        public decimal ToRial { get; set; }
        public virtual ICollection<Project> Projects { get; set; }
        public virtual ICollection<InvoiceDetail> InvoiceDetails { get; set; }
    }
}
