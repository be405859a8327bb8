/*
 * Flattens one invoice into a single export row: summary columns followed by eight fixed groups of
 * level date, amount and delay days. Amounts are decimal and day counts are int, so an unset level
 * reads as zero rather than null, while its unset date string stays null.
 */
namespace PMIS.Infrastructure.ViewModels.Accounting
{
    public class InvoiceForExport
    {
        public string ProjectName { get; set; }
        public string LetterShamsiDate { get; set; }
        public string InvoiceTypeName { get; set; }
        public string RequestTitle { get; set; }
        public string CreateUserName { get; set; }
        /// <summary>
        /// Unlike InvoiceForGrid, there are no currency-name fields here, so exported amounts carry
        /// no currency label.
        /// </summary>
        public decimal RequestAmount { get; set; }
        public decimal PayAmount { get; set; }
        /// <summary>
        /// This row keeps TotalProcessDay but has no per-level ProcessDay fields, so only delay
        /// days are exported for each level.
        /// </summary>
        public int TotalProcessDay { get; set; }
        /// <summary>
        /// Levels are numbered 1 to 8 as separate properties rather than a collection, so
        /// supporting another level means adding one more trio of properties here and the matching
        /// group in InvoiceForGrid.
        /// </summary>
        public string level1LetterShamsiDate { get; set; }
        public decimal level1Amount { get; set; }
        public int level1DelayDay { get; set; }
        public string level2LetterShamsiDate { get; set; }
        public decimal level2Amount { get; set; }
        public int level2DelayDay { get; set; }
        public string level3LetterShamsiDate { get; set; }
        public decimal level3Amount { get; set; }
        public int level3DelayDay { get; set; }
        public string level4LetterShamsiDate { get; set; }
        public decimal level4Amount { get; set; }
        public int level4DelayDay { get; set; }
        public string level5LetterShamsiDate { get; set; }
        public decimal level5Amount { get; set; }
        public int level5DelayDay { get; set; }
        public string level6LetterShamsiDate { get; set; }
        public decimal level6Amount { get; set; }
        public int level6DelayDay { get; set; }
        public string level7LetterShamsiDate { get; set; }
        public decimal level7Amount { get; set; }
        public int level7DelayDay { get; set; }
        public string level8LetterShamsiDate { get; set; }
        public decimal level8Amount { get; set; }
        public int level8DelayDay { get; set; }
    }
}
