using System.IO;
using System.Text;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using Kingdee.BOS.JSON;
using Kingdee.BOS.WinForm.KDS20Lib;

namespace Kingdee.BOS.KDSReportEntity.Entity
{
    /// <summary>
    /// A block of cells, from its top-left to its bottom-right cell.
    /// </summary>
    public class EKDSelection
    {
        public EKDSelection(int startRow, int startColumn, int endRow, int endColumn)
        {
            StartRow = startRow;
            StartColumn = startColumn;
            EndRow = endRow;
            EndColumn = endColumn;
        }

        public int StartRow { get; }

        public int StartColumn { get; }

        public int EndRow { get; }

        public int EndColumn { get; }
    }

    /// <summary>
    /// A saved report: the workbook XML in Blob and, when cells use named styles, the zipped
    /// style set in FRptStyle.
    /// </summary>
    public class EKDReport
    {
        public byte[] Blob { get; set; }

        public byte[] FRptStyle { get; set; }

        /// <summary>
        /// A new spread loaded from the workbook XML in Blob.
        /// </summary>
        public FpSpread TurnToSpread()
        {
            FpSpread spread = new FpSpread();
            SpreadSerializer.LoadXml(spread, new MemoryStream(Blob));
            return spread;
        }

        /// <summary>
        /// Puts the style set in FRptStyle back onto the spread: each [name, styleXml] pair becomes
        /// a named style, and every cell in the stored ranges gets that style's name. Without
        /// FRptStyle the spread stays as loaded.
        /// </summary>
        public void InitKDSStyle(FpSpread spread)
        {
            if (FRptStyle == null || FRptStyle.Length == 0)
            {
                return;
            }
            JSONArray styleSet = JSONArray.Parse(Encoding.UTF8.GetString(new KDZipLib().UnZip(FRptStyle)));
            foreach (JSONArray pair in (JSONArray)styleSet[0])
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml((string)pair[1]);
                StyleInfo style = new StyleInfo();
                style.Deserialize(document.DocumentElement);
                spread.NamedStyles.Add(new NamedStyle((string)pair[0], "", style));
            }
            foreach (var styleCells in (JSONObject)styleSet[1])
            {
                foreach (var sheetCells in (JSONObject)styleCells.Value)
                {
                    SheetView sheet = spread.Sheets[int.Parse(sheetCells.Key)];
                    foreach (JSONObject selection in (JSONArray)sheetCells.Value)
                    {
                        for (int row = selection.GetInt("StartRow"); row <= selection.GetInt("EndRow"); row++)
                        {
                            for (int column = selection.GetInt("StartColumn"); column <= selection.GetInt("EndColumn"); column++)
                            {
                                sheet.Cells[row, column].StyleName = styleCells.Key;
                            }
                        }
                    }
                }
            }
        }
    }
}
