/*
 * Settings for one column of an exported worksheet, kept as plain properties: name, rotation of
 * header and values, auto-fit, hiding, an optional formula, a format string and a text colour.
 */
namespace PMIS.APIService.HelperClass
{
    namespace xls
    {
        public class xlsWorksheetColumn
        {
            public string Name { get; set; }
            public bool HeaderRotation { get; set; }
            public bool ValueRotation { get; set; }
            public bool AutoFit { get; set; }
            public bool isHiden { get; set; }
            public bool isFormula { get; set; }
            public string FormulText { get; set; }
            public string Format { get; set; }
            public System.Drawing.Color TextColor { get; set; }
        }
    }
}
