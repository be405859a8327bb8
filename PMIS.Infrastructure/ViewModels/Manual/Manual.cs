/*
 * Describes a manual with its type, a date kept as a string, its file name and path, and a
 * disabled flag, plus a filter and a type lookup row.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.Manual
{
    public partial class Manual
    {
        public Guid? GUID { get; set; }
        public string Name { get; set; }
        public string ManualDescription { get; set; }
        public string ManualDate { get; set; }
        public int? ManualTypeID { get; set; }
        public string ManualTypeName { get; set; }
        public string ManualFileName { get; set; }
        public string ManualFilePath { get; set; }
        public bool? ManualDisabled { get; set; }
    }

    public partial class FilterManual
    {
        /// <summary>
        /// A plain int and bool, so an unset filter sends 0 and false.
        /// </summary>
        public int ManualTypeID { get; set; }
        public bool ShowOpenIssue { get; set; }
    }

    public partial class ManualType
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
