/*
 * Maps one detail row of an invoice in the acc schema. It holds a title step, an optional
 * currency, letter data, amounts and day counts. Navigation properties lead to its invoice, title,
 * currency and creating user.
 */
using PMIS.Domain.Entities.Athuntication;
using PMIS.Domain.Entities.BaseTable;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Accounting
{
    [Table("InvoiceDetail", Schema = "acc")]
    public class InvoiceDetail
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public int InvoiceID { get; set; }
        public int InvoiceTitleID { get; set; }
        /// <summary>
        /// Nullable, so a detail may have no currency, and Currency then stays null.
        /// </summary>
        public int? CurrencyID { get; set; }
        public int CreateUserID { get; set; }
        public DateTime CreateDate { get; set; }
        public string LetterNO { get; set; }
        public DateTime? LetterDate { get; set; }
        public string LetterShamsiDate { get; set; }
        /// <summary>
        /// Amount and ConvertAmount are both nullable decimals, so code that sums or compares them
        /// has to handle null values.
        /// </summary>
        public decimal? Amount { get; set; }
        public decimal? ConvertAmount { get; set; }
        public string Description { get; set; }
        public string DelayDescription { get; set; }
        public string AttachFileName { get; set; }
        public int ProcessDay { get; set; }
        public int DelayDay { get; set; }
        public int? WeeklyReportID { get; set; }
        public virtual Invoice Invoice { get; set; }
        public virtual InvoiceTitle InvoiceTitle { get; set; }
        public virtual Currency Currency { get; set; }
        public virtual Athuntication.User CreateUser { get; set; }
    }
}
