/*
 * Describes one invoice step title, with its user type, row order, waiting days and active and
 * final flags, and links it to the invoice details filed under it.
 */
using System.Collections.Generic;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.UserType;

namespace PMIS.Infrastructure.ViewModels.Accounting
{
    public class InvoiceTitle
    {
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
