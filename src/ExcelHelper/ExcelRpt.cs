using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ExcelHelper
{
    /// <summary>
    /// Fills a copy of an .xls template (NPOI's HSSF) and saves it under OutputFilePath. Sheets
    /// are numbered from 1. The pages join paths with "\\"; they are turned into this platform's
    /// separator where a file is opened or saved.
    /// </summary>
    public class ExcelRpt
    {
        private IWorkbook _workbook;
        private string _outputFilePath;

        /// <summary>
        /// A folder given here ends with a separator, so that a file name can be appended to it.
        /// </summary>
        public string OutputFilePath
        {
            get { return _outputFilePath; }
            set
            {
                _outputFilePath = value;
                if (Directory.Exists(value) && !value.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    _outputFilePath += Path.DirectorySeparatorChar;
            }
        }

        public string OutputFileName { get; set; }

        public int intMultipleSheets { get; set; }

        public bool IsDownloadFile { get; set; }

        public void OpenExcel(string templatePath)
        {
            using (var stream = File.OpenRead(LocalPath(templatePath)))
                _workbook = new HSSFWorkbook(stream);
        }

        public void DataTableToExcel(DataTable dt)
        {
            DataTableToExcel(dt, 1);
        }

        public void DataTableToExcel(DataTable dt, int sheet)
        {
            ShowExcelObj.WriteTable(_workbook.GetSheetAt(sheet - 1), dt, 0);
        }

        /// <summary>
        /// Appends the rows of sheet from below the rows of sheet to, as values. The format and
        /// formula flags of the Office-driven version are taken and not used.
        /// </summary>
        public void CopyWorkSheetData(int from, int to, bool withFormat, bool withFormula)
        {
            ISheet source = _workbook.GetSheetAt(from - 1);
            ISheet target = _workbook.GetSheetAt(to - 1);
            int next = target.PhysicalNumberOfRows == 0 ? 0 : target.LastRowNum + 1;
            for (int r = source.FirstRowNum; r <= source.LastRowNum; r++)
            {
                IRow row = source.GetRow(r);
                if (row == null)
                    continue;
                IRow copy = target.CreateRow(next++);
                foreach (ICell cell in row.Cells)
                    copy.CreateCell(cell.ColumnIndex).SetCellValue(cell.ToString());
            }
        }

        public void DeleteWorkSheet(int sheet)
        {
            _workbook.RemoveSheetAt(sheet - 1);
        }

        public void DeleteWorkSheet(string sheetName)
        {
            _workbook.RemoveSheetAt(_workbook.GetSheetIndex(sheetName));
        }

        /// <summary>
        /// Saves the workbook to path and, with IsDownloadFile, also sends it to the browser under
        /// the file's own name. Only the .xls format is written.
        /// </summary>
        public void SaveAsFile(string path, string format)
        {
            path = LocalPath(path);
            byte[] xls = ShowExcelObj.ToBytes(_workbook);
            File.WriteAllBytes(path, xls);
            if (IsDownloadFile)
                ShowExcelObj.Send(xls, Path.GetFileName(path));
        }

        private static string LocalPath(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
