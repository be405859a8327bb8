/*
 * Describes one invoice row for a grid, pairing identifiers and request and payment amounts with
 * eight repeated levels. Each level holds a date string, an amount, a process-day count and a
 * delay-day count. ToReturnInvoiceForGrid wraps a list of these rows with a total count.
 * Value-type fields fall back to zero or false when a source leaves them unset.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.Accounting
{
    public class InvoiceForGrid
    {
        public int InvoiceID { get; set; }
        public string LetterNO { get; set; }
        public Guid GUID { get; set; }
        /// <summary>
        /// GUID is a Guid but ProjectGUID is a string here, unlike the Guid ProjectGUID in Invoice,
        /// so comparing the two needs a conversion.
        /// </summary>
        public string ProjectGUID { get; set; }
        public string ProjectName { get; set; }
        /// <summary>
        /// Request and payment amounts each have their own currency-name field, so the two decimals
        /// may be in different currencies; this class holds no conversion between them.
        /// </summary>
        public decimal RequestAmount { get; set; }
        public string RequestAmountCurrencyName { get; set; }
        public decimal PayAmount { get; set; }
        public string PaymentAmountCurrencyName { get; set; }
        public bool isClosed { get; set; }
        public string LetterShamsiDate { get; set; }
        /// <summary>
        /// Levels 1 through 8 repeat the same four fields; a level with no data leaves its string
        /// null and its numbers at zero.
        /// </summary>
        public string level1LetterShamsiDate { get; set; }
        public decimal level1Amount { get; set; }
        public int level1ProcessDay { get; set; }
        public int level1DelayDay { get; set; }
        public string level2LetterShamsiDate { get; set; }
        public decimal level2Amount { get; set; }
        public int level2ProcessDay { get; set; }
        public int level2DelayDay { get; set; }
        public string level3LetterShamsiDate { get; set; }
        public decimal level3Amount { get; set; }
        public int level3ProcessDay { get; set; }
        public int level3DelayDay { get; set; }
        public string level4LetterShamsiDate { get; set; }
        public decimal level4Amount { get; set; }
        public int level4ProcessDay { get; set; }
        public int level4DelayDay { get; set; }
        public string level5LetterShamsiDate { get; set; }
        public decimal level5Amount { get; set; }
        public int level5ProcessDay { get; set; }
        public int level5DelayDay { get; set; }
        public string level6LetterShamsiDate { get; set; }
        public decimal level6Amount { get; set; }
        public int level6ProcessDay { get; set; }
        public int level6DelayDay { get; set; }
        public string level7LetterShamsiDate { get; set; }
        public decimal level7Amount { get; set; }
        public int level7ProcessDay { get; set; }
        public int level7DelayDay { get; set; }
        public string level8LetterShamsiDate { get; set; }
        public decimal level8Amount { get; set; }
        public int level8ProcessDay { get; set; }
        public int level8DelayDay { get; set; }
        /// <summary>
        /// TotalProcessDay is a separate field and is not computed here from the per-level
        /// ProcessDay values.
        /// </summary>
        public int TotalProcessDay { get; set; }
        public string CreateUserName { get; set; }
        public string RequestTitle { get; set; }
        /// <summary>
        /// InvoiceTypeID matches the int InvoiceTypeID on Invoice, and InvoiceTypeName is carried
        /// beside it.
        /// </summary>
        public int InvoiceTypeID { get; set; }
        public string InvoiceTypeName { get; set; }
    }
}
