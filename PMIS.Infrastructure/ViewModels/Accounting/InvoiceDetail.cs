/*
 * Holds invoice detail data in three shapes: a full record for one detail with its letter, amount,
 * currency and timing fields, a flatter grid row with resolved names for display, and a next-step
 * summary with the last amounts and the following title. None of the classes has behavior; they
 * only carry values that other code sets and reads.
 */
using System;
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.UserType;

namespace PMIS.Infrastructure.ViewModels.Accounting
{
    public class InvoiceDetail
    {
            /// <summary>
            /// Both keys here are nullable, so either may be unset, while the project and user keys
            /// below are not nullable and default to an empty Guid when never assigned.
            /// </summary>
            public Guid? GUID { get; set; }
            public Guid? InvoiceGUID { get; set; }
            public Guid ProjectGUID { get; set; }
            public Guid UserGUID { get; set; }
            public int InvoiceTitleID { get; set; }
            public string InvoiceTitleName { get; set; }
            public int CreateUserID { get; set; }
            public string CreateUserName { get; set; }
            public DateTime CreateDate { get; set; }
            public string LetterNO { get; set; }
            /// <summary>
            /// LetterDate is a string in this class but a nullable DateTime in
            /// InvoiceDetailForGrid, so moving a value between the two needs a conversion.
            /// </summary>
            public string LetterDate { get; set; }
            public string LetterShamsiDate { get; set; }
            public decimal? Amount { get; set; }
            public int? CurrencyID { get; set; }
            public string CurrencyName { get; set; }
            public decimal? ConvertAmount { get; set; }
            public string Description { get; set; }
            public string DelayDescription { get; set; }
            public string AttachFileName { get; set; }
            /// <summary>
            /// These two are nullable here, but the same fields in InvoiceDetailNextStep are not
            /// nullable and hold DateTime.MinValue when left unset.
            /// </summary>
            public DateTime? MinLetterDate { get; set; }
            public DateTime? CurrentStepBoundryTime { get; set; }
            public string RequestTitle { get; set; }
            public int InvoiceTypeID { get; set; }
    }


    public class InvoiceDetailForGrid
    {
        public Guid? GUID { get; set; }
        public int InvoiceTitleID { get; set; }
        public string InvoiceTitleName { get; set; }
        public string CreateUserName { get; set; }
        public string LetterNO { get; set; }
        public DateTime? LetterDate { get; set; }
        public string LetterShamsiDate { get; set; }
        public decimal? Amount { get; set; }
        public decimal? ConvertAmount { get; set; }
        public int InvoiceTypeID { get; set; }
        public string InvoiceTypeName { get; set; }
        public int? CurrencyID { get; set; }
        public string CurrencyName { get; set; }
    }
    public class InvoiceDetailNextStep
    {
        public decimal? LastAmount { get; set; }
        public decimal? LastConvertAmount { get; set; }
        public int NextInvoiceTitleID { get; set; }
        public DateTime MinLetterDate { get; set; }
        public DateTime CurrentStepBoundryTime { get; set; }
        public string RequestTitle { get; set; }
        public int InvoiceTypeID { get; set; }
    }
}
