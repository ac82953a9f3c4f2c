using System.Data;
using System.IO;
using System.Web;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ExcelHelper
{
    /// <summary>
    /// Sends a table to the browser as an .xls download (NPOI's HSSF).
    /// </summary>
    public class ShowExcelObj
    {
        public static void ShowExcel(DataTable dt, string fileName)
        {
            IWorkbook workbook = new HSSFWorkbook();
            WriteTable(workbook.CreateSheet("Sheet1"), dt, 0);
            Send(ToBytes(workbook), fileName);
        }

        /// <summary>
        /// The options of the Office-driven version that 02 and 03 pass (template, header, column
        /// and sheet settings) are taken and not used: the table is written as ShowExcel(dt,
        /// fileName) writes it.
        /// </summary>
        public static void ShowExcel(DataTable dt, string fileName, object template, bool showHeader, object columns,
            bool autoFit, object sheetName, int startRow, int startColumn, string sheetNo, object titles, object formats)
        {
            ShowExcel(dt, fileName);
        }

        /// <summary>
        /// A header row of the column names at firstRow, then one row per table row, each cell the
        /// table's text.
        /// </summary>
        internal static void WriteTable(ISheet sheet, DataTable dt, int firstRow)
        {
            IRow header = sheet.CreateRow(firstRow);
            for (int c = 0; c < dt.Columns.Count; c++)
                header.CreateCell(c).SetCellValue(dt.Columns[c].ColumnName);
            for (int r = 0; r < dt.Rows.Count; r++)
            {
                IRow row = sheet.CreateRow(firstRow + 1 + r);
                for (int c = 0; c < dt.Columns.Count; c++)
                    row.CreateCell(c).SetCellValue(dt.Rows[r][c].ToString());
            }
        }

        internal static byte[] ToBytes(IWorkbook workbook)
        {
            var stream = new MemoryStream();
            workbook.Write(stream);
            return stream.ToArray();
        }

        /// <summary>
        /// Sends the .xls as an attachment named fileName and ends the response.
        /// </summary>
        internal static void Send(byte[] xls, string fileName)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.ClearContent();
            response.ContentType = "application/vnd.ms-excel";
            response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlPathEncode(fileName));
            response.BinaryWrite(xls);
            response.End();
        }
    }
}
