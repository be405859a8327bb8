/*
 * Maps an invoice row in the acc schema for Entity Framework. It links the invoice to a project,
 * an invoice type, the creating user and its detail rows. Each detail points back to the invoice
 * through its InvoiceID, and the virtual navigation properties let the framework load related rows
 * on demand.
 */
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.ProjectInfo;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Accounting
{
    [Table("Invoice", Schema = "acc")]
    public class Invoice
    {
        public Invoice()
        {
            // The set starts empty so code can add details to a new invoice before it is saved,
            // without a null check.
            InvoiceDetails = new HashSet<InvoiceDetail>();
        }

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public int ProjectID { get; set; }
        public decimal RequestAmount { get; set; }
        public decimal PayAmount { get; set; }
        public int TotalProcessDay { get; set; }
        public int CreateUserID { get; set; }
        public DateTime? LetterDate { get; set; }
        public string LetterShamsiDate { get; set; }
        public bool isClosed { get; set; }
        public string RequestTitle { get; set; }


        public virtual Project Project { get; set; }

        public int InvoiceTypeID { get; set; }
        public virtual Athuntication.User CreateUser { get; set; }
        public virtual InvoiceType InvoiceType { get; set; }
        public virtual ICollection<InvoiceDetail> InvoiceDetails { get; set; }
    }
}
