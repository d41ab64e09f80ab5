/*
 * Exports a sequence of rows to an Excel workbook. ExportReport asks for a file name in a save
 * dialog and repeats until the extension is .xlsx or .xlsm or the dialog is cancelled. It then
 * calls SaveWorkbook with the wait cursor shown and restores the previous cursor afterwards.
 * SaveWorkbook writes the rows as a table on one sheet, sizes each column and colours the header
 * row. When asked, it also colours the last row, and it renames some header captions.
 */
using ClosedXML.Excel;
using ClosedXML.Graphics;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace ClinSchd.Modules.Reports.Reports
{
    public static class ExportReportToExcel
    {
        public static void ExportReport<T>(string reportName, IEnumerable<T> reportData, bool colorFillLastRow = false)
        {
            Thread.Sleep(200);

            const string fileExtension = "xlsx";
            const string fileExtensionList = ".xlsx or .xlsm ";

            SaveFileDialog dialog = new SaveFileDialog
            {
                FileName = reportName + "." + fileExtension,
                DefaultExt = fileExtension,
                Filter = string.Format("{1} files (*.{0})|*.{0}", fileExtension, "Excel"),
                FilterIndex = 1,
                AddExtension = true
            };

            while (true)
            {
                bool? fileResult = dialog.ShowDialog();
                // Cancelling or closing the dialog abandons the export without writing anything.
                if (fileResult == null || !fileResult.Value)
                    return;

                var fileExt = Path.GetExtension(dialog.FileName);
                // The trailing space in the list makes this a whole-extension match. ".xlsx " and
                // ".xlsm " are found but ".xls " is not, so "Report.xls" gets the message and the
                // dialog opens again.
                if (fileExtensionList.Contains(fileExt +" "))
                    break;
                MessageBox.Show(string.Format("\"{0}\" is an invalid export file extension, please use one of \"{1}\".", fileExt, fileExtensionList.TrimEnd()), "Invalid Export File Name", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // The previous override cursor is saved so the finally block can put it back even if
            // saving throws.
            Cursor switchedCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                SaveWorkbook(dialog.FileName, reportName, reportData, colorFillLastRow);
            }
            finally
            {

                if (switchedCursor == null)
                    Mouse.OverrideCursor = null;
                else
                    Mouse.OverrideCursor = switchedCursor;
            }
        }

        /// <summary>
        /// Writes the rows to a new workbook at fileName: one sheet named reportName, a table whose
        /// header row holds the property names of T, the last row filled when colorFillLastRow.
        /// </summary>
        public static void SaveWorkbook<T>(string fileName, string reportName, IEnumerable<T> reportData, bool colorFillLastRow)
        {
            // reportData is enumerated here and again by InsertTable, so it must yield the same
            // rows both times. Example: 5 rows give rowCount 6, which is the sheet row of the last
            // data row.
            int rowCount = reportData.Count() + 1; //Add one for the header row.

            var wb = new XLWorkbook();
            var sheet = wb.Worksheets.Add(reportName);

            sheet.Cell("A1").InsertTable(reportData);

            // Adjust all columns to contents
            sheet.Columns().AdjustToContents(10d, 100d);

            foreach (var column in sheet.Columns())
            {
                int columnNumber = column.ColumnNumber();

                double maxWidth = DefaultGraphicEngine.Instance.Value.GetTextWidth("W", sheet.Cell(1, columnNumber).Style.Font, 96);
                // The width of "W" is measured in the header font at 96 dpi, and the factor
                // 256/256 cancels. The minimum width is therefore the header length plus 10
                // divided by that width: a 7-character header with "W" 8 pixels wide gives 7 +
                // 1.25 = 8.25. The length is taken before the rename below, so a renamed header
                // keeps the width of its original name.
                var adjustWidth = (sheet.Cell(1, columnNumber).Value.ToString().Length * maxWidth + 10) / maxWidth * 256 / 256;
                column.AdjustToContents(adjustWidth, 100);
                sheet.Cell(1, columnNumber).Style.Fill.BackgroundColor = XLColor.BabyBlue;
                sheet.Cell(1, columnNumber).Style.Font.FontColor = XLColor.Black;
                string oldField;
                sheet.Cell(1, columnNumber).TryGetValue<string>(out oldField);
                // Replaces property names in the header with display captions; names not listed
                // stay as they are.
                switch (oldField)
                {
                    case "REQUEST_TYPE":
                        sheet.Cell(1, columnNumber).Value = "REQUEST";
                        break;
                    case "WAIT_TIME":
                        sheet.Cell(1, columnNumber).Value = "WAIT TIME";
                        break;
                    case "COVID_PRIORITY":
                        sheet.Cell(1, columnNumber).Value = "COVID PRIORITY";
                        break;
                    case "PT_NAME":
                        sheet.Cell(1, columnNumber).Value = "PATIENT NAME";
                        break;
                    case "SSN":
                        sheet.Cell(1, columnNumber).Value = "SSN";
                        break;
                    case "CAPHONE":
                        sheet.Cell(1, columnNumber).Value = "CA PHONE";
                        break;
                    case "CALETTER":
                        sheet.Cell(1, columnNumber).Value = "CA LETTER";
                        break;
                    case "MRTC":
                        sheet.Cell(1, columnNumber).Value = "MRTC";
                        break;
                    case "SCVisit":
                        sheet.Cell(1, columnNumber).Value = "SCVISIT";
                        break;
                    case "TELEPHONE":
                        sheet.Cell(1, columnNumber).Value = "TELEPHONE";
                        break;
                    case "PRIORITY":
                        sheet.Cell(1, columnNumber).Value = "PRIORITY";
                        break;
                    case "DESIRED_PtCSch_DATE":
                        sheet.Cell(1, columnNumber).Value = "PID";
                        break;
                    case "ENTERED_RR_NO_DATE":
                        sheet.Cell(1, columnNumber).Value = "ENTERED";
                        break;
                    case "REQUESTOR":
                        sheet.Cell(1, columnNumber).Value = "REQUESTOR";
                        break;
                    case "REQUESTED_BY":
                        sheet.Cell(1, columnNumber).Value = "REQUESTED BY";
                        break;
                    case "COMMENT":
                        sheet.Cell(1, columnNumber).Value = "COMMENT";
                        break;
                }
                // With no data rows rowCount is 1, so this colours the header row.
                if (colorFillLastRow)
                {
                    sheet.Cell(rowCount, columnNumber).Style.Fill.BackgroundColor = XLColor.BabyBlue;
                    sheet.Cell(rowCount, columnNumber).Style.Font.FontColor = XLColor.Black;
                }
            }

            wb.SaveAs(fileName);
        }
    }
}
