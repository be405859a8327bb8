/*
 * Builds Excel workbooks from in-memory DataTables with EPPlus and returns each one as a byte
 * array. Each xlsWorksheet given to the ExcelExport constructor becomes one generated sheet:
 * optional title and subtitle rows, a header row from its column settings, then one row per
 * DataTable row, with per-column settings matched to data columns by name. ExportToExcel returns
 * only those sheets. AppendToExcel and SaveExcel also copy sheets from a template workbook on
 * disk, and SaveExcel then writes further tables into the copied sheets. SaveDataToTemplateExcel
 * copies the template alone and fills it. Each export method builds a fresh package on every call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using PMIS.Infrastructure;

namespace PMIS.APIService.HelperClass
{
    namespace xls
    {
        /// <summary>
        /// Layout settings for one generated sheet: its name, direction, title, subtitle, row
        /// numbering, column settings, data table and row shading.
        /// </summary>
        public class xlsWorksheet
        {
            /// <summary>
            /// Passed to Worksheets.Add, so the names within one call must differ; EPPlus rejects a
            /// duplicate sheet name.
            /// </summary>
            public string WorkSheetName { get; set; }
            public bool ShowTotalRow { get; set; }
            public ePaperSize PaperSize { get; set; }
            public eOrientation Orientation { get; set; }
            /// <summary>
            /// Supplies the header labels in list order and the per-column settings, found by
            /// matching Name to each DataTable column name.
            /// </summary>
            public List<xlsWorksheetColumn> WorksheetColumns { get; set; }
            /// <summary>
            /// Data is written in this table's own column order. A non-empty Title or SubTitle also
            /// reads its column count for the merge, so it must be set whenever either is given.
            /// </summary>
            public DataTable DataSource { get; set; }
            /// <summary>
            /// When non-empty, written in column A of its own row and merged across as many columns
            /// as DataSource has.
            /// </summary>
            public string Title { get; set; }
            public string SubTitle { get; set; }
            /// <summary>
            /// When true, an extra first column holds a running number that starts at 1 on every
            /// sheet, and every other column moves one place right.
            /// </summary>
            public bool AutoRow { get; set; }
            public bool isRightToLeft { get; set; }
            /// <summary>
            /// When true, odd-numbered sheet rows among the data rows get a solid light gray fill.
            /// </summary>
            public bool AlternateRowColor { get; set; }
        } 
        /// <summary>
        /// Names a target sheet and the table whose rows SaveExcel or SaveDataToTemplateExcel write
        /// into it as text.
        /// </summary>
        public class SheetData
        {
            public string SheetName { get; set; }
            public DataTable Data { get; set; }
        }
        public class ExcelExport
        {
            /// <summary>
            /// Sheet definitions from the constructor; each export method walks them in order and
            /// creates one sheet for each.
            /// </summary>
            List<xlsWorksheet> _Worksheet;
            List<xlsWorksheetColumn> _Columns;
            string _FileName;
            ExcelPackage _pck;
            /// <summary>
            /// Only the worksheet list is kept; the package itself is created inside each export
            /// method.
            /// </summary>
            public ExcelExport(List<xlsWorksheet> Worksheets, string fileName="")
            {                
                _Worksheet = Worksheets;
                _FileName = "";
            }
            /// <summary>
            /// Creates a new in-memory package, lays out one visible sheet per definition and
            /// returns the .xlsx bytes; nothing is written to disk.
            /// </summary>
            public byte[] ExportToExcel()
            {
                using (var pck = new ExcelPackage())
                {
                    // row and col are 1-based sheet coordinates, advanced before each write; index
                    // is the number shown in the AutoRow column.
                    int row = 0;
                    int col = 0;
                    int index = 0;
                    foreach (var worksheet in _Worksheet)
                    {
                        // Reset for every sheet, so each one starts at its top row and numbers its
                        // data rows from 1.
                        row = 0;
                        col = 0;
                        index = 0;
                        var sheet = pck.Workbook.Worksheets.Add(worksheet.WorkSheetName);
                        if (worksheet.isRightToLeft)
                        {
                            sheet.View.RightToLeft = true;
                        }
                        if (worksheet.Title != null && worksheet.Title.Length > 0)
                        {
                            // Title goes in row 1; the second increment leaves row 2 empty. With a
                            // subtitle too, the subtitle lands in row 3 and row 4 stays empty.
                            row++;
                            sheet.Cells[row, 1].Value = worksheet.Title;
                            // GetColumnName turns the column count into letters, so a 5-column
                            // table with the title in row 1 merges "A1:E1".
                            sheet.Cells["A" + row.ToString() + ":" + GetColumnName(worksheet.DataSource.Columns.Count) + row.ToString()].Merge = true;
                            row++;
                        }
                        if (worksheet.SubTitle != null && worksheet.SubTitle.Length > 0)
                        {
                            row++;
                            sheet.Cells[row, 1].Value = worksheet.SubTitle;
                            sheet.Cells["A" + row.ToString() + ":" + GetColumnName(worksheet.DataSource.Columns.Count) + row.ToString()].Merge = true;
                            row++;
                        }
                        if (worksheet.AutoRow)
                        {
                            col++;
                        }
                        // Moves to the header row: row 1 with no titles, row 3 with one of them,
                        // row 5 with both. The header row is therefore always odd-numbered.
                        row++;
                        if (worksheet.AutoRow)
                        {
                            // The numbering column gets a fixed header label, rotated 90 degrees,
                            // in column 1.
                            sheet.Cells[row, col].Value = "ردیف";
                            sheet.Cells[row, col].Style.TextRotation = 90;
                        }
                        // Header labels start in column 1, or in column 2 when AutoRow has taken
                        // column 1.
                        foreach (var wc in worksheet.WorksheetColumns)
                        {
                            col++;
                            sheet.Cells[row, col].Value = wc.Name;
                            if (wc.HeaderRotation)
                            {
                                sheet.Cells[row, col].Style.TextRotation = 90;
                            }
                            // Fits the column width to the header text. Data cells can widen the
                            // column again further down.
                            sheet.Cells[row, col].AutoFitColumns();
                        }
                        // When DataSource is null, only the titles and the header row are written.
                        if (worksheet.DataSource != null)
                        {
                            foreach (DataRow rw in worksheet.DataSource.Rows)
                            {
                                row++;
                                // Every data row restarts at column 1. The AutoRow number takes
                                // column 1 and pushes the data to column 2, which keeps it under
                                // the header labels.
                                col = 1;
                                if (worksheet.AutoRow)
                                {
                                    sheet.Cells[row, col].Value = ++index;
                                    col++;
                                }
                                foreach (DataColumn dc in worksheet.DataSource.Columns)
                                {
                                    // Looks up the settings for this data column by exact name on
                                    // every cell; the first match wins. A column with no match is
                                    // written as plain text with no extra styling.
                                    xlsWorksheetColumn CurrentColumn = worksheet.WorksheetColumns.Where(x => x.Name == dc.ColumnName).FirstOrDefault();
                                    if (CurrentColumn != null && CurrentColumn.isFormula == true)
                                    {
                                        // The column's FormulText is written in place of the row's
                                        // value, and it is the same for every row of that column.
                                        sheet.Cells[row, col].Value = CurrentColumn.FormulText;
                                    }
                                    else
                                    {
                                        // Stored as the string from ToString, not as a number or
                                        // date value.
                                        sheet.Cells[row, col].Value = rw[dc.ColumnName].ToString();
                                    }
                                    if (CurrentColumn != null)
                                    {
                                        if (CurrentColumn.isHiden)
                                        {
                                            // Sets the cell's protection Hidden flag, which Excel
                                            // applies only while the sheet is protected.
                                            sheet.Cells[row, col].Style.Hidden = CurrentColumn.isHiden;
                                        }
                                        if (CurrentColumn.ValueRotation)
                                        {
                                            sheet.Cells[row, col].Style.TextRotation = 90;
                                        }
                                        if (CurrentColumn.AutoFit)
                                        {
                                            // Refits the column width on every row, using this
                                            // cell's content.
                                            sheet.Cells[row, col].AutoFitColumns();
                                        }
                                        if (CurrentColumn.Format != null && CurrentColumn.Format.Length > 0)
                                        {
                                            sheet.Cells[row, col].Style.Numberformat.Format = CurrentColumn.Format;
                                        }
                                    }
                                    col++;
                                }
                                if (worksheet.AlternateRowColor)
                                {
                                    // The test uses the sheet row number, not the data index.
                                    // Because the header row is always odd, the first data row is
                                    // even, so the second, fourth and later even-positioned data
                                    // rows are shaded.
                                    if (row % 2 != 0)
                                    {
                                        // Styles the whole sheet row, so the fill runs past the
                                        // last table column.
                                        sheet.Row(row).Style.Fill.PatternType = ExcelFillStyle.Solid;
                                        sheet.Row(row).Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.LightGray);
                                    }
                                }
                            }
                        }
                    }
                    // Serialized inside the using block, while the package is still open.
                    return pck.GetAsByteArray();
                }
            }
            /// <summary>
            /// Lays out the generated sheets exactly as ExportToExcel does, but marks them very
            /// hidden. It then appends copies of the template's sheets and returns the combined
            /// workbook; the template file itself is not changed.
            /// </summary>
            public byte[] AppendToExcel(System.IO.FileInfo File)
            {
                using (var pck = new ExcelPackage())
                {
                    int row = 0;
                    int col = 0;
                    int index = 0;
                    foreach (var worksheet in _Worksheet)
                    {
                        row = 0;
                        col = 0;
                        index = 0;
                        var sheet = pck.Workbook.Worksheets.Add(worksheet.WorkSheetName);
                        // A very hidden sheet cannot be unhidden from Excel's own interface; only
                        // code can change its state.
                        sheet.Hidden = eWorkSheetHidden.VeryHidden;
                        if (worksheet.isRightToLeft)
                        {
                            sheet.View.RightToLeft = true;
                        }
                        if (worksheet.Title != null && worksheet.Title.Length > 0)
                        {
                            row++;
                            sheet.Cells[row, 1].Value = worksheet.Title;
                            sheet.Cells["A" + row.ToString() + ":" + GetColumnName(worksheet.DataSource.Columns.Count) + row.ToString()].Merge = true;
                            row++;
                        }
                        if (worksheet.SubTitle != null && worksheet.SubTitle.Length > 0)
                        {
                            row++;
                            sheet.Cells[row, 1].Value = worksheet.SubTitle;
                            sheet.Cells["A" + row.ToString() + ":" + GetColumnName(worksheet.DataSource.Columns.Count) + row.ToString()].Merge = true;
                            row++;
                        }
                        if (worksheet.AutoRow)
                        {
                            col++;
                        }
                        row++;
                        if (worksheet.AutoRow)
                        {
                            sheet.Cells[row, col].Value = "ردیف";
                            sheet.Cells[row, col].Style.TextRotation = 90;
                        }
                        foreach (var wc in worksheet.WorksheetColumns)
                        {
                            col++;
                            sheet.Cells[row, col].Value = wc.Name;
                            if (wc.HeaderRotation)
                            {
                                sheet.Cells[row, col].Style.TextRotation = 90;
                            }
                            sheet.Cells[row, col].AutoFitColumns();
                        }
                        if (worksheet.DataSource != null)
                        {
                            foreach (DataRow rw in worksheet.DataSource.Rows)
                            {
                                row++;
                                col = 1;
                                if (worksheet.AutoRow)
                                {
                                    sheet.Cells[row, col].Value = ++index;
                                    col++;
                                }
                                foreach (DataColumn dc in worksheet.DataSource.Columns)
                                {
                                    xlsWorksheetColumn CurrentColumn = worksheet.WorksheetColumns.Where(x => x.Name == dc.ColumnName).FirstOrDefault();
                                    if (CurrentColumn != null && CurrentColumn.isFormula == true)
                                    {
                                        sheet.Cells[row, col].Value = CurrentColumn.FormulText;
                                    }
                                    else
                                    {
                                        sheet.Cells[row, col].Value = rw[dc.ColumnName].ToString();
                                    }
                                    if (CurrentColumn != null)
                                    {
                                        if (CurrentColumn.isHiden)
                                        {
                                            sheet.Cells[row, col].Style.Hidden = CurrentColumn.isHiden;
                                        }
                                        if (CurrentColumn.ValueRotation)
                                        {
                                            sheet.Cells[row, col].Style.TextRotation = 90;
                                        }
                                        if (CurrentColumn.AutoFit)
                                        {
                                            sheet.Cells[row, col].AutoFitColumns();
                                        }
                                        if (CurrentColumn.Format != null && CurrentColumn.Format.Length > 0)
                                        {
                                            sheet.Cells[row, col].Style.Numberformat.Format = CurrentColumn.Format;
                                        }
                                    }
                                    col++;
                                }
                                if (worksheet.AlternateRowColor)
                                {
                                    if (row % 2 != 0)
                                    {
                                        sheet.Row(row).Style.Fill.PatternType = ExcelFillStyle.Solid;
                                        sheet.Row(row).Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.LightGray);
                                    }
                                }
                            }
                        }
                    }
                    // The template is opened as a separate package and used only as a source for
                    // copies.
                    using (var fPck = new ExcelPackage(File))
                    {
                        foreach (ExcelWorksheet ws in fPck.Workbook.Worksheets)
                        {
                            // The template's Raw Data and Header sheets are not copied. Every
                            // other template sheet is copied under its own name, which must not
                            // clash with a generated sheet name.
                            if (ws.Name != "Raw Data" && ws.Name != "Header")
                            {
                                pck.Workbook.Worksheets.Add(ws.Name, ws);
                                // Recalculates the whole workbook after each copy, so the stored
                                // formula results take the generated data into account. The cost
                                // grows with the number of template sheets.
                                pck.Workbook.Calculate();
                            }
                        }
                    }
                    // Expects one generated sheet to be named Raw Data. Only that sheet is lowered
                    // from very hidden to hidden, so a user can unhide it in Excel; the other
                    // generated sheets stay very hidden.
                    pck.Workbook.Worksheets["Raw Data"].Hidden = OfficeOpenXml.eWorkSheetHidden.Hidden;
                    return pck.GetAsByteArray();
                }
            }
            /// <summary>
            /// Turns a 1-based column count into Excel column letters for 1 to 130 (A to DZ). The
            /// count is split into blocks of 26, each block with a fixed leading letter, and 64 is
            /// added because 'A' has code 65. Examples: 3 gives C; 28 gives 28-26=2, so AB; 60
            /// gives 60-52=8, so BH; 130 gives 130-104=26, so DZ. Counts above 130 return an empty
            /// string.
            /// </summary>
            private string GetColumnName(int col)
            {
                if (col <= 26)
                {
                    char c = Convert.ToChar(col + 64);
                    return c.ToString();
                }
                else if (col > 26 && col <= 52)
                {
                    char c = Convert.ToChar((col - 26) + 64);
                    return "A" + c.ToString();
                }
                else if (col > 52 && col <= 78)
                {
                    char c = Convert.ToChar((col - 52) + 64);
                    return "B" + c.ToString();
                }
                else if (col > 78 && col <= 104)
                {
                    char c = Convert.ToChar((col - 78) + 64);
                    return "C" + c.ToString();
                }
                else if (col > 104 && col <= 130)
                {
                    char c = Convert.ToChar((col - 104) + 64);
                    return "D" + c.ToString();
                }
                return "";
            }
            #region SaveExcel
            /// <summary>
            /// Builds hidden data sheets, copies the MasterPlan sheet and one copy of template
            /// sheet "0" per work package from the template, and points named ranges at lookup
            /// sheets. It then writes each SheetData table into its matching sheet. The call order
            /// matters: sheets must be copied before the SheetData loop can look them up by name.
            /// </summary>
            public byte[] SaveExcel(System.IO.FileInfo File, List<string> BaseTableSheets, List<SheetData> SheetDatas, string ExcelTitle)
            {
                using (var pck = new ExcelPackage())
                {
                    int row = 0;
                    int col = 0;
                    int index = 0;
                    foreach (var worksheet in _Worksheet)
                    {
                        row = 0;
                        col = 0;
                        index = 0;
                        var sheet = pck.Workbook.Worksheets.Add(worksheet.WorkSheetName);
                        // Hidden rather than very hidden, so these sheets can still be unhidden in
                        // Excel.
                        sheet.Hidden = eWorkSheetHidden.Hidden;
                        if (worksheet.isRightToLeft)
                        {
                            sheet.View.RightToLeft = true;
                        }
                        if (worksheet.Title != null && worksheet.Title.Length > 0)
                        {
                            row++;
                            sheet.Cells[row, 1].Value = worksheet.Title;
                            sheet.Cells["A" + row.ToString() + ":" + GetColumnName(worksheet.DataSource.Columns.Count) + row.ToString()].Merge = true;
                            row++;
                        }
                        if (worksheet.SubTitle != null && worksheet.SubTitle.Length > 0)
                        {
                            row++;
                            sheet.Cells[row, 1].Value = worksheet.SubTitle;
                            sheet.Cells["A" + row.ToString() + ":" + GetColumnName(worksheet.DataSource.Columns.Count) + row.ToString()].Merge = true;
                            row++;
                        }
                        if (worksheet.AutoRow)
                        {
                            col++;
                        }
                        row++;
                        if (worksheet.AutoRow)
                        {
                            sheet.Cells[row, col].Value = "ردیف";
                            sheet.Cells[row, col].Style.TextRotation = 90;
                        }
                        foreach (var wc in worksheet.WorksheetColumns)
                        {
                            col++;
                            sheet.Cells[row, col].Value = wc.Name;
                            if (wc.HeaderRotation)
                            {
                                sheet.Cells[row, col].Style.TextRotation = 90;
                            }
                            sheet.Cells[row, col].AutoFitColumns();
                        }
                        if (worksheet.DataSource != null)
                        {
                            foreach (DataRow rw in worksheet.DataSource.Rows)
                            {
                                try
                                {
                                    row++;
                                    col = 1;
                                    if (worksheet.AutoRow)
                                    {
                                        sheet.Cells[row, col].Value = ++index;
                                        col++;
                                    }
                                    foreach (DataColumn dc in worksheet.DataSource.Columns)
                                    {
                                        xlsWorksheetColumn CurrentColumn = worksheet.WorksheetColumns.Where(x => x.Name == dc.ColumnName).FirstOrDefault();
                                        if (CurrentColumn != null && CurrentColumn.isFormula == true)
                                        {
                                            sheet.Cells[row, col].Value = CurrentColumn.FormulText;
                                        }
                                        else
                                        {
                                            // A value whose decimal conversion is positive is
                                            // stored as a number. Anything else, including zero
                                            // and negatives, is stored as text in the else branch
                                            // below.
                                            if (MyType.CDecimal(rw[dc.ColumnName].ToString()) > 0)
                                            {
                                                // If the decimal conversion exceeds the long
                                                // conversion, the value is treated as having a
                                                // fractional part and is stored rounded to 2 places
                                                // with a two-decimal thousands format.
                                                if (MyType.CDecimal(rw[dc.ColumnName].ToString()) > MyType.CLong(rw[dc.ColumnName].ToString()))
                                                {
                                                    sheet.Cells[row, col].Value = Math.Round(MyType.CDecimal(rw[dc.ColumnName]), 2);
                                                    sheet.Cells[row, col].Style.Numberformat.Format = "#,##0.00";
                                                }
                                                else
                                                {
                                                    // Otherwise it is stored as a whole number rounded
                                                    // to 0 places. Both conversions giving 1234 stores
                                                    // 1234, displayed as 1,234.
                                                    sheet.Cells[row, col].Value = MyType.CLong(Math.Round(MyType.CDecimal(rw[dc.ColumnName]), 0));
                                                    sheet.Cells[row, col].Style.Numberformat.Format = "#,##";
                                                }
                                            }
                                            else
                                            {
                                                sheet.Cells[row, col].Value = rw[dc.ColumnName].ToString();
                                            }
                                        }
                                        if (CurrentColumn != null)
                                        {
                                            if (CurrentColumn.isHiden)
                                            {
                                                sheet.Cells[row, col].Style.Hidden = CurrentColumn.isHiden;
                                            }
                                            if (CurrentColumn.ValueRotation)
                                            {
                                                sheet.Cells[row, col].Style.TextRotation = 90;
                                            }
                                            if (CurrentColumn.AutoFit)
                                            {
                                                sheet.Cells[row, col].AutoFitColumns();
                                            }
                                            if (CurrentColumn.Format != null && CurrentColumn.Format.Length > 0)
                                            {
                                                // Applied after the automatic format above, so a
                                                // column's own Format overrides it.
                                                sheet.Cells[row, col].Style.Numberformat.Format = CurrentColumn.Format;
                                            }
                                        }
                                        col++;
                                    }
                                    if (worksheet.AlternateRowColor)
                                    {
                                        if (row % 2 != 0)
                                        {
                                            sheet.Row(row).Style.Fill.PatternType = ExcelFillStyle.Solid;
                                            sheet.Row(row).Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.LightGray);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    throw ex;
                                }
                            }
                        }
                    }
                    using (var fPck = new ExcelPackage(File))
                    {
                        foreach (ExcelWorksheet ws in fPck.Workbook.Worksheets)
                        {
                            // Template sheets named in BaseTableSheets are skipped. Of the
                            // remaining sheets, only MasterPlan and "0" are copied.
                            if (!BaseTableSheets.Contains(ws.Name))
                            {
                                ws.Select();
                                if (ws.Name == "MasterPlan")
                                {
                                    // MasterPlan is copied once under the same name, and the
                                    // workbook is recalculated after the copy.
                                    pck.Workbook.Worksheets.Add("MasterPlan", ws);
                                    pck.Workbook.Calculate();
                                }

                                // Sheet "0" serves as a prototype. It is copied once for each
                                // SheetData other than MasterPlan and named after it, so entries
                                // MasterPlan, 12 and 15 produce sheets "12" and "15".
                                if (ws.Name == "0")
                                {
                                    foreach (var SheetData in SheetDatas.Where(w => w.SheetName != "MasterPlan"))
                                    {
                                        pck.Workbook.Worksheets.Add(SheetData.SheetName, ws);
                                        pck.Workbook.Calculate();
                                    }
                                }
                            }
                        }

                        // The template must define a name for every base table entry. That name is
                        // retargeted to column A, rows 2 to 1000, of sheet LBase plus the entry,
                        // then added to the output workbook; an entry "Units" becomes
                        // "LBaseUnits!$A$2:$A$1000".
                        foreach (string sh in BaseTableSheets)
                        {
                            var NamedRng = fPck.Workbook.Names[sh];
                            NamedRng.Address = "LBase" + sh + "!$A$2:$A$1000";
                            pck.Workbook.Names.Add(sh, NamedRng);
                        }
                    }
                    // Makes MasterPlan the selected sheet, so the template must contain a sheet
                    // with that name.
                    pck.Workbook.Worksheets["MasterPlan"].Select();
                    foreach (string sh in BaseTableSheets)
                    {
                        // Both sheets for each base table must come from the generated sheets,
                        // because of the template sheets only MasterPlan and "0" are copied.
                        pck.Workbook.Worksheets["Base" + sh].Hidden = eWorkSheetHidden.Hidden;
                        pck.Workbook.Worksheets["LBase" + sh].Hidden = eWorkSheetHidden.Hidden;
                    }

                    foreach (var SheetData in SheetDatas)
                    {
                        // Starting at 2 means the first table row is written to row 3, since row
                        // is incremented before writing. Rows 1 and 2 stay with the title and the
                        // template's own layout.
                        row = 2;
                        col = 0;
                        // The target must already exist as MasterPlan or as a copy of "0", matched
                        // by exact name.
                        var worksheet = pck.Workbook.Worksheets.SingleOrDefault(x => x.Name == SheetData.SheetName);
                        if (SheetData.SheetName == "MasterPlan")
                        {
                            worksheet.Cells[1, 1].Value = ExcelTitle;
                        }
                        else
                        {
                            // For work-package sheets, A1 gets a fixed label prefix followed by
                            // the sheet name.
                            worksheet.Cells[1, 1].Value = "شماره بسته کاری -" + SheetData.SheetName;
                        }
                        foreach (DataRow rw in SheetData.Data.Rows)
                        {
                            try
                            {
                                row++;
                                col = 1;
                                foreach (DataColumn dc in SheetData.Data.Columns)
                                {
                                    // Writes values as text from column 1, in the table's column
                                    // order, over the copied template cells.
                                    worksheet.Cells[row, col].Value = rw[dc.ColumnName].ToString();
                                    col++;
                                }
                            }
                            catch (Exception ex)
                            {
                                throw ex;
                            }
                        }
                    }
                    try
                    {
                        // If serialization fails, the method returns null instead of throwing, so
                        // callers must check for null.
                        return pck.GetAsByteArray();
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
            #endregion
            #region Save data to fill template Excel
            /// <summary>
            /// Copies the template into a new package as a sheet named WeeklyReport, writes a title
            /// and each SheetData table into it, and returns the bytes. The row argument is the
            /// last row before the data starts.
            /// </summary>
            public byte[] SaveDataToTemplateExcel(System.IO.FileInfo File, List<SheetData> SheetDatas, string ExcelTitle,int row, int col = 0)
            {
                using (var pck = new ExcelPackage())
                {

                    using (var fPck = new ExcelPackage(File))
                    {
                        foreach (ExcelWorksheet ws in fPck.Workbook.Worksheets)
                        {
                            ws.Select();
                            // Every template sheet is added under the same name, so the template
                            // is expected to hold a single sheet; a second sheet would repeat a
                            // name EPPlus already holds.
                            pck.Workbook.Worksheets.Add("WeeklyReport", ws);
                            pck.Workbook.Calculate();                           
                        }
                    }
                    // Makes WeeklyReport the selected sheet when the file is opened.
                    pck.Workbook.Worksheets["WeeklyReport"].Select();

                    foreach (var SheetData in SheetDatas)
                    {
                        // The lookup finds a sheet only when SheetName is WeeklyReport, the one
                        // copied sheet.
                        var worksheet = pck.Workbook.Worksheets.SingleOrDefault(x => x.Name == SheetData.SheetName);
                        
                        // Title cell A1 is set again for each SheetData entry, so the last entry's
                        // write stays.
                        worksheet.Cells[1, 1].Value = ExcelTitle;
                        foreach (DataRow rw in SheetData.Data.Rows)
                        {
                            try
                            {
                                // Incremented before writing, so a row argument of 4 puts the
                                // first table row in row 5. row is not reset between entries, so a
                                // second table continues below the first.
                                row++;
                                // Each data row starts again at column 1, whatever col was passed
                                // in.
                                col = 1;
                                foreach (DataColumn dc in SheetData.Data.Columns)
                                {
                                    worksheet.Cells[row, col].Value = rw[dc.ColumnName].ToString();
                                    col++;
                                }
                            }
                            catch (Exception ex)
                            {
                                throw ex;
                            }
                        }
                    }
                    try
                    {
                        // Returns null if serialization fails, so callers must handle a null
                        // result.
                        return pck.GetAsByteArray();
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
            #endregion
        }
    }
}
