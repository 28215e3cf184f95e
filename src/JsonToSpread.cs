/*
 * Rebuilds a FarPoint spreadsheet from a JSON report layout and stores it on an EKDReport as two
 * byte arrays. Json2Spread creates one SheetView per entry in sheetPropertys and fills its values,
 * formulas, tags, notes, row heights, column widths, spans and cell styles from the matching entry
 * under sheets. Formulas that contain '!' are applied only after every sheet has been added. Named
 * styles come from the caller or, when none are passed and isSetStyle is true, from the JSON
 * namedStyles array through BuildStyleInfo. The styles are then pulled back out: each is
 * serialized to XML, the cells using it are grouped into rectangles, the styles are cleared, style
 * data is zipped into FRptStyle, and the spread is saved as XML into Blob.
 */
using FarPoint.Win.Spread;
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.KDSReportEntity.Entity;
using Kingdee.BOS.Util;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using Fp = FarPoint.Win.Spread;
using FarPoint.Win;
using System.Text.RegularExpressions;
using Kingdee.BOS.WinForm.KDS20Lib;
using System.IO;
using System.Xml;
using System.Drawing;

namespace Kingdee.BOS.KDSSpreadEntity.Util
{
    /// <summary>
    /// Every member is static and the class has no fields, so separate calls share nothing but
    /// their arguments.
    /// </summary>
    public class JsonToSpread
    {
        /// <summary>
        /// json格式数据转化成FpSpread
        /// </summary>
        /// <param name="jsonData">json格式数据</param>
        public static void Json2Spread(EKDReport report, JSONObject jsonData, Fp.NamedStyleCollection namedStyles, bool isSetStyle = true)
        {
            // 定义sheet的名称
            JSONArray sheetPropertys = jsonData["sheetPropertys"] as JSONArray;

            // Each sheet's content is looked up here by the sheetName of its sheetPropertys entry,
            // so every name listed there needs a matching key in this object.
            JSONObject sheets = jsonData["sheets"] as JSONObject;

            // "namedStyles" is optional, as in SetNamedStyles; without it no style is a text style.
            object objNamedStyles = null;
            jsonData.TryGetValue("namedStyles", out objNamedStyles);
            // Only SetData reads this array, and only to find the styles whose formatter is "@";
            // the style objects themselves are built from jsonData again in SetNamedStyles.
            JSONArray reportNamedStyles = objNamedStyles as JSONArray ?? new JSONArray();

            // 定义FP
            FpSpread spread = new FpSpread();


            spread.SuspendLayout(); //html格式从json还原spread,强制suspend layout,避免后续resume layout导致的错误,如字段显示框错乱
            // 获取激活Sheet
            int activeSheetIndex = 0;
            // The active sheet index is read here and set once every sheet has been added, since
            // the spread takes only the index of a sheet it holds.
            jsonData.TryGetValue<int>("activeSheetIndex", 0, out activeSheetIndex);

            // Holds formulas that contain '!' under the key (sheet name, row, column). They are
            // applied only after the sheet loop, so every sheet named in them has already been
            // added to the spread when SetFormula runs.
            Dictionary<Tuple<string, int, int>, string> dctRefSheetFormula = new Dictionary<Tuple<string, int, int>, string>();

            foreach (JSONObject sheetProperty in sheetPropertys)
            {
                // 取得sheet的名称
                string sheetName = Convert.ToString(sheetProperty["sheetName"]);

                // These counts set the grid. SetData and GetReportStyleInfo visit only cells
                // inside it, so dataTable entries at or beyond rowCount or columnCount are never
                // read.
                int rows = Convert.ToInt32(sheetProperty["rowCount"]);
                int cols = Convert.ToInt32(sheetProperty["columnCount"]);

                SheetView sheetView = new SheetView(sheetName);
                sheetView.RowCount = rows;
                sheetView.ColumnCount = cols;

                // 处理冻结行列
                int frozenRows = 0;
                // Frozen rows and columns are set only when the key is present; otherwise the
                // SheetView keeps its own default.
                if (sheetProperty.TryGetValue<int>("frozenRowCount", 0, out frozenRows))
                {
                    sheetView.FrozenRowCount = frozenRows;
                }
                int frozenColumns = 0;
                if (sheetProperty.TryGetValue<int>("frozenColCount", 0, out frozenColumns))
                {
                    sheetView.FrozenColumnCount = frozenColumns;
                }

                DefaultSheetDataModel dataModel = (DefaultSheetDataModel)sheetView.Models.Data;
                // Automatic calculation is turned off before any value or formula is written, and
                // nothing later in this method turns it back on.
                dataModel.AutoCalculation = false;

                // sheetData must exist for this sheet name; its activeRow and activeCol are read
                // with GetInt before any data is loaded.
                JSONObject sheetData = sheets[sheetName] as JSONObject;

                //赋值激活单元格
                int activeRow = sheetData.GetInt("activeRow");
                sheetView.ActiveRowIndex = activeRow;
                int activeCol = sheetData.GetInt("activeCol");
                sheetView.ActiveColumnIndex = activeCol;
                // SetData writes values, formulas, tags and per-cell styles. SetSpans alone
                // depends on isSetStyle, so with isSetStyle false merged areas are not restored
                // while the cell styles applied inside SetData still are.
                SetData(sheetView, sheetData, dctRefSheetFormula, reportNamedStyles);

                SetComments(sheetView, sheetData);
                SetRows(sheetView, sheetData);
                SetColumns(sheetView, sheetData);

                if (isSetStyle)
                {
                    SetSpans(sheetView, sheetData);
                }
                spread.Sheets.Add(sheetView);
            }
            spread.ActiveSheetIndex = activeSheetIndex;





            // Every sheet is in spread.Sheets by now, so each deferred formula is set by sheet
            // name on the cell it came from.
            foreach (var cell in dctRefSheetFormula)
            {
                string sheet = cell.Key.Item1;
                int row = cell.Key.Item2;
                int col = cell.Key.Item3;
                string frml = cell.Value;

                spread.Sheets[sheet].SetFormula(row, col, frml);
            }


            #region 加载样式


            #region 报表JsonData中样式处理
            // A non-empty caller collection wins: the JSON namedStyles are then ignored even when
            // isSetStyle is true. With a null or empty collection and isSetStyle false, the spread
            // gets no named styles.
            if (namedStyles != null && namedStyles.Count > 0)
            {
                foreach (NamedStyle item in namedStyles)
                {
                    spread.NamedStyles.Add(item);
                }
            }
            else if (isSetStyle)
            {
                SetNamedStyles(jsonData, spread);
            }
            #endregion
            spread.ResumeLayout();//html格式从json还原spread,强制resumelayout,避免后续resume layout导致的错误,如字段显示框错乱

            #region 处理自定义及内置样式
            //保存完整样式信息到fpstyle中
            Dictionary<string, StyleInfo> fpAllStyleSet = new Dictionary<string, StyleInfo>();
            // Every named style is copied into this dictionary by name before spread.NamedStyles
            // is cleared, and after that clear the dictionary is the only place the styles remain.
            // Dictionary.Add throws on a repeated key, so the style names must be distinct.
            // GetReportStyleInfo runs between the copy and the clear, recording which cells name
            // each style and wiping the sheets' style models.
            for (int i = 0; i < spread.NamedStyles.Count; i++)
            {
                NamedStyle item = spread.NamedStyles[i];
                fpAllStyleSet.Add(item.Name, item);
            }
            //保存报表样式名称及其应用cells到dctCellStyleCells中，目的是为了恢复fp样式集合时清除不包含任何单元格的样式，区分经典样式名称与报表样式名称
            var dctCellStyleCells = GetReportStyleInfo(spread);
            //清空Fp样式集合（标准样式）
            spread.NamedStyles.Clear();

            #region 处理新手报表

            JSONArray styleColl = new JSONArray();
            // Each style becomes a two-element array [name, xml], where xml is an indented XML
            // document whose root Style element wraps the output of StyleInfo.Serialize.
            foreach (string styleName in fpAllStyleSet.Keys.ToList())
            {
                if (fpAllStyleSet[styleName] != null)
                {
                    //序列化，方便通过接口传递样式集合。
                    StringWriter writer = new StringWriter();
                    XmlTextWriter xmlwriter = new XmlTextWriter(writer);
                    xmlwriter.Formatting = Formatting.Indented;
                    xmlwriter.Indentation = 2;
                    xmlwriter.WriteStartDocument();
                    xmlwriter.WriteStartElement("Style");
                    fpAllStyleSet[styleName].Serialize(xmlwriter);
                    xmlwriter.WriteEndElement();
                    xmlwriter.WriteEndDocument();
                    // Closing the XmlTextWriter flushes it, so writer.ToString below returns the
                    // whole document.
                    xmlwriter.Close();

                    JSONArray item = new JSONArray();
                    item.Add(styleName);
                    item.Add(writer.ToString());
                    styleColl.Add(item);

                }

            }
            #endregion

            // FRptStyle is written only when at least one cell named a style. Otherwise the report
            // keeps whatever FRptStyle it had, even if styleColl holds styles.
            if (dctCellStyleCells.Count > 0)
            {
                JSONArray reportStyleArray = new JSONArray();
                reportStyleArray.Add(styleColl);
                reportStyleArray.Add(dctCellStyleCells);

                KDZipLib zipLib = new KDZipLib();
                // The payload is the JSON array [styleColl, dctCellStyleCells], encoded as UTF-8
                // and compressed with KDZipLib. Whatever reads FRptStyle must unzip it and then
                // read the two elements in that order.
                byte[] resultBytes = zipLib.Zip(Encoding.UTF8.GetBytes(KDObjectConverter.SerializeObject(reportStyleArray)));

                report.FRptStyle = resultBytes;
            }
            #endregion
            #endregion
            // Blob is taken last, after the named styles were cleared and each sheet's style model
            // was cleared in GetReportStyleInfo. The saved spread therefore carries data and
            // layout, and when any cell named a style, its style information goes in FRptStyle.
            report.Blob = GetBlob(spread);
        }
        /// <summary>
        /// 获取表格控件的二进制形式
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        private static byte[] GetBlob(FpSpread spread)
        {

            // The spread is written as XML into an in-memory stream and copied out as one byte
            // array sized to the stream's length.
            MemoryStream stream = new MemoryStream();//定义一个内存流

            SpreadSerializer.SaveXml(spread, stream, false);//调用FarPoint组件的方式将Spread保存至流对象中

            // The position is reset so the read starts at the first byte SaveXml wrote.
            stream.Position = 0;
            byte[] Blobs = new byte[stream.Length];
            stream.Read(Blobs, 0, Convert.ToInt32(stream.Length));
            stream.Close();
            return Blobs;
        }

        #region 样式及单元格数据
        /// <summary>
        /// 加载报表样式
        /// </summary>
        private static void SetNamedStyles(JSONObject jsonData, FpSpread spread)
        {

            object objNamedStyles = null;
            // Each entry of namedStyles becomes a NamedStyle, named by its name key and built by
            // the same BuildStyleInfo used for inline cell styles. If the key is absent, nothing
            // is added.
            if (jsonData.TryGetValue("namedStyles", out objNamedStyles))
            {
                JSONArray typeStyles = objNamedStyles as JSONArray;
                foreach (JSONObject typeStyle in typeStyles)
                {
                    StyleInfo styleInfo = BuildStyleInfo(typeStyle);
                    string name = typeStyle.GetString("name");
                    NamedStyle namedStyle = new NamedStyle(name, "", styleInfo);
                    spread.NamedStyles.Add(namedStyle);
                }
            }
        }

        /// <summary>
        /// Maps one JSON style object onto a new StyleInfo. Each property is set only when its key
        /// is present and usable, so absent keys leave StyleInfo defaults. A Border is created only
        /// when at least one side is recognized, and a CellType only when a non-blank formatter is
        /// given.
        /// </summary>
        private static StyleInfo BuildStyleInfo(JSONObject jsStyle)
        {
            StyleInfo styleInfo = new StyleInfo();
            #region 字体颜色
            string foreColor = string.Empty;
            // Colors are expected as "rgb(r, g, b)" text, which RgbToColor turns into a Color.
            if (jsStyle.TryGetValue<string>("foreColor", "", out foreColor) && foreColor != null)
            {
                styleInfo.ForeColor = RgbToColor(foreColor);
            }
            #endregion
            #region 背景颜色
            string backColor = string.Empty;
            if (jsStyle.TryGetValue<string>("backColor", "", out backColor) && backColor != null)
            {
                styleInfo.BackColor = RgbToColor(backColor);
            }

            #endregion
            #region 水平对齐
            int hAlign = 0;
            if (jsStyle.TryGetValue<int>("hAlign", 0, out hAlign) && hAlign > 0)
            {
                // The JSON value is shifted up by one before the cast: hAlign 1 becomes enum value
                // 2, and hAlign 2 becomes 3. Zero, negative or missing values leave the alignment
                // unset.
                styleInfo.HorizontalAlignment = (CellHorizontalAlignment)(hAlign + 1);
            }
            #endregion
            #region 垂直对齐
            int vAlign = 0;
            if (jsStyle.TryGetValue<int>("vAlign", 0, out vAlign) && vAlign > 0)
            {
                // Same shift as the horizontal case: vAlign 1 becomes enum value 2. Zero or less
                // leaves it unset.
                styleInfo.VerticalAlignment = (CellVerticalAlignment)(vAlign + 1);
            }
            #endregion
            #region 字体
            Font cellFont = null;
            // textDecoration is read whether or not a font string exists, and only the value 1
            // adds an underline.
            int textDecoration = jsStyle.GetInt("textDecoration");
            string strFont = string.Empty;
            if (jsStyle.TryGetValue<string>("font", "", out strFont) && strFont != null)
            {
                // The font string is split on spaces. For "12px bold 宋体" the tokens are 12px, bold
                // and 宋体. bold and italic are taken out as flags, the token containing px gives
                // the size, and the last remaining token is the family, which here gives a bold 宋体
                // font of size 12 in the Font constructor's default unit.
                FontStyle fontStyle = FontStyle.Regular;
                // 12px bold 宋体
                var fontProps = strFont.Split(' ').ToList();

                // 斜体
                if (fontProps.Contains("italic"))
                {
                    fontProps.Remove("italic");
                    // Italic is assigned rather than ORed. It is the first flag checked, so no
                    // earlier flag is overwritten.
                    fontStyle = FontStyle.Italic;
                }

                // 粗体
                if (fontProps.Contains("bold"))
                {
                    fontProps.Remove("bold");
                    fontStyle |= FontStyle.Bold;
                }

                // 字体大小
                float emSize = 11;
                // SingleOrDefault throws if more than one token contains "px". When no token does,
                // the size stays at 11.
                string strSize = fontProps.SingleOrDefault(f => f.IndexOf("px") >= 0);
                if (!string.IsNullOrWhiteSpace(strSize))
                {
                    float.TryParse(strSize.Replace("px", ""), out emSize);
                }

                // 字体
                string fontFamily = fontProps.Last();

                // 下划线
                if (textDecoration == 1)
                {
                    // Underline is added on top of any italic or bold flags already collected.
                    fontStyle |= FontStyle.Underline;
                }

                cellFont = new Font(fontFamily, emSize, fontStyle);
            }
            else
            {
                // 下划线
                FontStyle fontStyle = FontStyle.Regular;
                if (textDecoration == 1)
                {
                    fontStyle |= FontStyle.Underline;
                    // Without a font string, a font is created only for underline, at 宋体 size 11.
                    // Otherwise styleInfo.Font is left unset.
                    cellFont = new Font("宋体", 11, fontStyle);
                }
            }

            if (cellFont != null)
            {
                styleInfo.Font = cellFont;
            }
            #endregion
            #region 边框线
            //左边框线
            object leftBorder = null;
            // Each side is kept only when its key is present, its value is non-null and
            // GetBorderStyle recognizes its style number. Every other side stays null.
            ComplexBorderSide leftBorderSide = null;
            if (jsStyle.TryGetValue("borderLeft", out leftBorder))
            {
                if (leftBorder != null)
                {
                    ComplexBorderSide leftBorderStye = GetBorderStyle(leftBorder);
                    if (leftBorderStye != null)
                    {
                        leftBorderSide = leftBorderStye;
                    }
                }
            }

            //右边框线
            object rightBorder = null;
            ComplexBorderSide rightBorderSide = null;
            if (jsStyle.TryGetValue("borderRight", out rightBorder))
            {
                if (rightBorder != null)
                {
                    ComplexBorderSide rightBorderStye = GetBorderStyle(rightBorder);
                    if (rightBorderStye != null)
                    {
                        rightBorderSide = rightBorderStye;
                    }
                }
            }

            //上边框线
            object topBorder = null;
            ComplexBorderSide topBorderSide = null;
            if (jsStyle.TryGetValue("borderTop", out topBorder))
            {
                if (topBorder != null)
                {
                    ComplexBorderSide topBorderStye = GetBorderStyle(topBorder);
                    if (topBorderStye != null)
                    {
                        topBorderSide = topBorderStye;
                    }
                }
            }

            //下边框线
            object bottomBorder = null;
            ComplexBorderSide bottomBorderSide = null;
            if (jsStyle.TryGetValue("borderBottom", out bottomBorder))
            {
                if (bottomBorder != null)
                {
                    ComplexBorderSide bottomBorderStye = GetBorderStyle(bottomBorder);
                    if (bottomBorderStye != null)
                    {
                        bottomBorderSide = bottomBorderStye;
                    }
                }
            }
            if (leftBorderSide != null || topBorderSide != null || rightBorderSide != null || bottomBorderSide != null)
            {
                // ComplexBorder takes its sides in left, top, right, bottom order. A side with no
                // recognized border is passed as null.
                styleInfo.Border = new ComplexBorder(leftBorderSide,
                                                        topBorderSide,
                                                        rightBorderSide,
                                                       bottomBorderSide);
            }

            #endregion
            #region 单元格类型
            object objFormatter = null;
            if (jsStyle.TryGetValue("formatter", out objFormatter) && objFormatter != null)
            {
                // A blank formatter is skipped inside SetCellType, so CellType stays unset.
                SetCellType(styleInfo, objFormatter);
            }
            #endregion
            return styleInfo;
        }

        /// <summary>
        /// Picks a cell type from an Excel-style format string by testing, in order, the Formats
        /// date, time, General, text, number, currency, accounting, scientific and percent lists,
        /// and returns at the first match. Anything unmatched becomes a general cell that carries
        /// the string as FormatString. A null, empty or whitespace string leaves CellType unset.
        /// </summary>
        private static void SetCellType(StyleInfo styleInfo, object objFormatter)
        {
            string strFormatter = Convert.ToString(objFormatter);

            if (string.IsNullOrWhiteSpace(strFormatter))
                return;

            // Date and time formats both become a DateTimeCellType that keeps the format string
            // unchanged.
            if (Formats.DateFormats.Contains(strFormatter) || Formats.ChinaDateFormat.Contains(strFormatter))
            {
                DateTimeCellType dateTimeCellType = new DateTimeCellType();
                dateTimeCellType.UserDefinedFormat = strFormatter;
                styleInfo.CellType = dateTimeCellType;
                return;
            }
            if (Formats.TimeFormats.Contains(strFormatter) || Formats.ChinaTimeFormats.Contains(strFormatter))
            {
                DateTimeCellType timePicker = new DateTimeCellType();
                timePicker.UserDefinedFormat = strFormatter;
                styleInfo.CellType = timePicker;
                return;
            }
            if (strFormatter == "General")
            {
                GeneralCellType normalType = new GeneralCellType();
                styleInfo.CellType = normalType;
                return;
            }
            if (strFormatter == "@")
            {
                // "@" marks a text cell. Multiline is enabled so the \r\n breaks that SetData
                // writes into text values are kept.
                TextCellType textcell = new TextCellType();
                textcell.Multiline = true;
                styleInfo.CellType = textcell;
                return;
            }

            // decimalPlaces counts the run of '0' characters right after the first '.'. It becomes
            // the number of decimal places. For example, "#,##0.00_ " gives 2 and "0" gives 0.
            int decimalPlaces = 0;
            if (strFormatter.IndexOf('.') != -1)
            {
                int dotIndex = strFormatter.IndexOf('.');
                for (int i = dotIndex + 1; i < strFormatter.Length; i++)
                {
                    if (strFormatter.Substring(i, 1) != "0")
                    {
                        break;
                    }
                    decimalPlaces = decimalPlaces + 1;
                }
            }

            // str1 is the format with its decimal run taken out, so one list entry can match every
            // precision. For "#,##0.00" the run is ".00" and str1 becomes "#,##0". Regex.Escape
            // makes the dot literal, and every occurrence of the run is removed, not only the
            // first.
            string str1 = strFormatter;
            if (strFormatter.IndexOf('.') != -1)
            {
                // When the '.' is followed by no '0', decimalPlaces is 0 and the removed run is
                // the single ".".
                var logogram = strFormatter.Substring(strFormatter.IndexOf('.'), decimalPlaces + 1);
                str1 = Regex.Replace(strFormatter, Regex.Escape(logogram), "", RegexOptions.Compiled);
            }

            for (int i = 0; i < Formats.NumberFormats.Count; i++)
            {
                if (str1 == Formats.NumberFormats[i])
                {
                    NumberCellType numberCellType = new NumberCellType();
                    numberCellType.DecimalPlaces = decimalPlaces;
                    // A separator is shown when "#," appears anywhere in the original string, and
                    // negatives are shown red when it contains "[Red]".
                    if (strFormatter.IndexOf("#,") != -1)
                    {
                        numberCellType.ShowSeparator = true;
                    }
                    if (strFormatter.IndexOf("[Red]") != -1)
                    {
                        numberCellType.NegativeRed = true;
                    }
                    styleInfo.CellType = numberCellType;
                    return;
                }
            }

            if (strFormatter.IndexOf('$') != -1)
            {
                // "$" is stripped from str1 itself, so this changed str1 is also what the
                // scientific and percent checks below compare against.
                str1 = Regex.Replace(str1, "\\$", "", RegexOptions.Compiled);
            }
            // str3 also drops the three bracketed currency tags. For "[¥-804]#,##0.00", str1 is
            // "[¥-804]#,##0", str3 is "#,##0", and index below becomes 2.
            var str3 = Regex.Replace(str1, @"(\[¥-804\])|(\[¥-411\])|(\[₩-412\])", "", RegexOptions.Compiled);
            string symbol = "";
            int index = 0;
            // index picks the entry of Formats.AccountingSymbol to use. The first tag found wins,
            // and a leading "$" in the original string counts only when none of the three tags
            // appears. Index 0 means no symbol.
            if (str1.IndexOf("¥-804") >= 0)
            {
                index = 2;
            }
            else if (str1.IndexOf("¥-411") >= 0)
            {
                index = 3;
            }
            else if (str1.IndexOf("₩-412") >= 0)
            {
                index = 4;
            }
            else if (strFormatter.Substring(0, 1) == "$")//科目追加$.00及其他格式
            {
                index = 1;
            }
            if (index != 0)
            {
                symbol = Formats.AccountingSymbol[index];
            }

            // The currency lists are compared with str3, which has no decimal run, no "$" and no
            // tag. A symbol is shown only when one was found above.
            for (int i = 0; i < Formats.CurrencyFormats.Count; i++)
            {
                if (str3 == Formats.CurrencyFormats[i])
                {
                    CurrencyCellType currencyCellType = new CurrencyCellType();
                    currencyCellType.DecimalPlaces = decimalPlaces;
                    if (!string.IsNullOrWhiteSpace(symbol))
                    {
                        currencyCellType.ShowCurrencySymbol = true;
                        currencyCellType.CurrencySymbol = symbol;
                    }
                    if (strFormatter.IndexOf("#,") != -1)
                    {
                        currencyCellType.ShowSeparator = true;
                    }
                    if (strFormatter.IndexOf("[Red]") != -1)
                    {
                        currencyCellType.NegativeRed = true;
                    }
                    styleInfo.CellType = currencyCellType;
                    return;
                }
            }


            // str2 replaces the decimal run with ".00" instead of removing it, so accounting
            // formats of any precision are compared in a two-place form. For example, "#,##0.000"
            // becomes "#,##0.00" and "0." becomes "0.00". Unlike str1 and str3, str2 still
            // contains any "$" and currency tags.
            string str2 = strFormatter;
            if (strFormatter.IndexOf('.') != -1)
            {
                var logogram = strFormatter.Substring(strFormatter.IndexOf('.'), decimalPlaces + 1);
                str2 = Regex.Replace(strFormatter, Regex.Escape(logogram), ".00", RegexOptions.Compiled);
            }

            // Accounting formats are matched with str2, scientific and percent formats with str1,
            // and custom formats with the original string. decimalPlaces is carried into each
            // numeric type.
            if (Formats.AccountingFormats.Contains(str2))
            {
                KDAccountCellType accoutCell = new KDAccountCellType();
                accoutCell.DecimalPlaces = decimalPlaces;
                if (!string.IsNullOrWhiteSpace(symbol))
                {
                    accoutCell.ShowCurrencySymbol = true;
                    accoutCell.CurrencySymbol = symbol;
                }
                styleInfo.CellType = accoutCell;
            }
            else if (Formats.ScientificFormats.Contains(str1))
            {
                KDScientCountCellType scientCell = new KDScientCountCellType();
                scientCell.DecimalPlaces = decimalPlaces;
                styleInfo.CellType = scientCell;
            }
            else if (Formats.PercentageFormats.Contains(str1))
            {
                PercentCellType percentCell = new PercentCellType();
                percentCell.DecimalPlaces = decimalPlaces;
                styleInfo.CellType = percentCell;
            }
            else if (Formats.CustomFormats.Contains(strFormatter))
            {
                GeneralCellType generalCell = new GeneralCellType();
                generalCell.FormatString = strFormatter;
                styleInfo.CellType = generalCell;
            }
            else
            {
                GeneralCellType generalCell = new GeneralCellType();
                generalCell.FormatString = strFormatter;
                styleInfo.CellType = generalCell;
            }
        }

        /// <summary>
        /// 处理合并行
        /// </summary>
        private static void SetSpans(SheetView sheetView, JSONObject jsSheet)
        {
            // spans may be a JSONArray, or any other value whose string form is parsed as one. In
            // the parsed path each entry is read dynamically: null entries are skipped, and an
            // entry that throws for any reason is skipped while the rest go on. Causes include a
            // missing key, a value that does not convert, or a cell outside the grid. In the
            // JSONArray path no exception is caught.
            object objSpans = null;
            if (jsSheet.TryGetValue("spans", out objSpans))
            {
                JSONArray jsSpans = objSpans as JSONArray;

                if (jsSpans == null)
                {
                    var strSpans = Convert.ToString(jsSheet["spans"]);
                    var spans = JSONArray.Parse(strSpans);
                    foreach (dynamic span in spans)
                    {
                        if (span == null)
                        {
                            continue;
                        }
                        try
                        {
                            int row = span["row"];
                            int rowCount = span["rowCount"];
                            int col = span["col"];
                            int colCount = span["colCount"];

                            // The spans are set on the top-left cell of the block. For row 2, col
                            // 1, rowCount 3 and colCount 2, the merged area covers rows 2 to 4 and
                            // columns 1 to 2.
                            sheetView.Cells[row, col].RowSpan = rowCount;
                            sheetView.Cells[row, col].ColumnSpan = colCount;
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                }
                else
                {
                    foreach (JSONObject span in jsSpans)
                    {
                        int row = span.GetInt("row");
                        int rowCount = span.GetInt("rowCount");
                        int col = span.GetInt("col");
                        int colCount = span.GetInt("colCount");

                        sheetView.Cells[row, col].RowSpan = rowCount;
                        sheetView.Cells[row, col].ColumnSpan = colCount;
                    }
                }
            }
        }

        /// <summary>
        /// 列宽
        /// </summary>
        private static void SetColumns(SheetView sheetView, JSONObject jsSheet)
        {
            object objColumns = null;
            // A column's index is its position in the array. Null entries keep the default width
            // but still advance col, so later widths stay aligned: [{size:80}, null, {size:120}]
            // sets column 0 to 80 and column 2 to 120. In the parsed path an entry that fails is
            // skipped silently; in the JSONArray path no exception is caught.
            if (jsSheet.TryGetValue("columns", out objColumns))
            {
                JSONArray jsColumns = objColumns as JSONArray;

                if (jsColumns == null)
                {
                    var strColumns = Convert.ToString(jsSheet["columns"]);
                    var columns = JSONArray.Parse(strColumns);
                    int col = 0;
                    foreach (var item in columns)
                    {
                        if (item != null)
                        {
                            dynamic column = item;
                            try
                            {
                                int size = column["size"];// 列宽
                                sheetView.Columns[col].Width = size;
                            }
                            catch (Exception)
                            {
                            }
                        }
                        col = col + 1;
                    }
                }
                else
                {
                    int col = 0;
                    foreach (var item in jsColumns)
                    {
                        if (item != null)
                        {
                            JSONObject jsColumn = item as JSONObject;
                            int size = jsColumn.GetInt("size");
                            sheetView.Columns[col].Width = size;
                        }
                        col = col + 1;
                    }
                }


            }
        }

        /// <summary>
        /// 行高
        /// </summary>
        private static void SetRows(SheetView sheetView, JSONObject jsSheet)
        {
            object objRows = null;
            // Rows follow the same rules as SetColumns. Position gives the row index, null entries
            // still advance it, and size becomes the row height. Per-entry failures are swallowed
            // only when rows had to be parsed from text.
            if (jsSheet.TryGetValue("rows", out objRows))
            {
                JSONArray jsRows = objRows as JSONArray;
                if (jsRows == null)
                {
                    var strRows = Convert.ToString(jsSheet["rows"]);
                    var rows = JSONArray.Parse(strRows);
                    int row = 0;
                    foreach (var item in rows)
                    {
                        if (item != null)
                        {
                            dynamic jsRow = item;
                            try
                            {
                                int size = jsRow["size"];// 行高
                                sheetView.Rows[row].Height = size;
                            }
                            catch (Exception)
                            {
                            }
                        }
                        row = row + 1;
                    }

                }
                else
                {
                    int row = 0;
                    foreach (var item in jsRows)
                    {
                        if (item != null)
                        {
                            JSONObject jsRow = item as JSONObject;
                            int size = jsRow.GetInt("size");
                            sheetView.Rows[row].Height = size;
                        }
                        row = row + 1;
                    }
                }

            }
        }

        private static void SetComments(SheetView sheetView, JSONObject jsSheet)
        {
            object objComments = null;
            // Each comment's text becomes the Note of the cell at rowIndex, colIndex. A later
            // comment for the same cell replaces an earlier one.
            if (jsSheet.TryGetValue("comments", out objComments))
            {
                JSONArray jsComments = objComments as JSONArray;

                foreach (JSONObject comment in jsComments)
                {
                    int row = comment.GetInt("rowIndex");
                    int col = comment.GetInt("colIndex");
                    string text = comment.GetString("text");
                    sheetView.Cells[row, col].Note = text;
                }
            }
        }

        /// <summary>
        /// 单元格数据
        /// </summary>
        /// <param name="reportNamedStyles">报表的命名样式</param>
        private static void SetData(SheetView sheetView, JSONObject jsSheet, Dictionary<Tuple<string, int, int>, string> dctRefSheetFormula, JSONArray reportNamedStyles)
        {
            // Both the data object and its dataTable are turned into text and parsed again with
            // JSONObject.Parse, so each must have a string form that Parse accepts.
            var strData = Convert.ToString(jsSheet["data"]);
            var jsData = JSONObject.Parse(strData);

            var strdataTable = Convert.ToString(jsData["dataTable"]);
            var jsTable = JSONObject.Parse(strdataTable);

            //找出报表设计器中样式分类是文本的样式集合
            List<string> lstTextStyles = new List<string>();
            // Collects the names of report styles whose formatter is "@". Cells using one of these
            // names keep numeric-looking values as text below.
            foreach (JSONObject jsreportNamedStyle in reportNamedStyles)
            {
                if (jsreportNamedStyle.ContainsKey("name")
                    && jsreportNamedStyle.ContainsKey("formatter")
                    && Convert.ToString(jsreportNamedStyle["formatter"]) == "@")
                {
                    lstTextStyles.Add(Convert.ToString(jsreportNamedStyle["name"]));
                }
            }
            object row = null;
            // Row and column keys are decimal strings such as "0" and "1". Only keys below
            // RowCount and ColumnCount are looked up, and missing keys are simply skipped.
            for (int i = 0; i < sheetView.RowCount; i++)
            {
                int rowIndex = i;
                if (jsTable.TryGetValue(rowIndex.ToString(), out row))
                {
                  

                    object cell = null;
                    JSONObject r = row as JSONObject;
                    for (int j = 0; j < sheetView.ColumnCount; j++)
                    {
                        int colIndex = j;
                        if (r.TryGetValue(colIndex.ToString(), out cell))
                        {
                            //单元格数据是超链接
                            JSONObject jsCell = cell as JSONObject;
                            object hyperlink = null;
                            // A hyperlink cell gets only the tag built below. Its value, formula
                            // and tag keys are not written, and a blank value leaves the cell
                            // without any of these, but SetCellStyle still runs for it afterwards.
                            if (jsCell.TryGetValue("hyperlink", out hyperlink))
                            {
                                object objlinkValue = null;
                                jsCell.TryGetValue("value", out objlinkValue);
                                if (!objlinkValue.IsNullOrEmptyOrWhiteSpace())
                                {
                                    // The value is expected as sheet!fields. For example,
                                    // "Sheet2!A" gives sheet "Sheet2" and fields "A"; a value with
                                    // no '!' gives the sheet alone and empty fields.
                                    var valArr = objlinkValue.ToString().Split('!');
                                    string sheetName = valArr[0];
                                    string trigFields = valArr.Length > 1 ? valArr[1] : string.Empty;
                                    // For value "Sheet2!A" the tag is
                                    // "HyperLink:[Sheet2!A]|[Sheet2]|[A][False]".
                                    var tagValue = String.Format("HyperLink:[{0}]|[{1}]|[{2}][False]", objlinkValue, sheetName, trigFields);
                                    sheetView.SetTag(rowIndex, colIndex, tagValue);
                                }
                            }
                            else
                            {
                                //赋值单元格的值
                                object objValue = null;
                                // The long key wins over the short one: "v" is read only when
                                // "value" is absent. The same pattern holds for style/s, formula/f
                                // and tag/t.
                                if (jsCell.TryGetValue("value", out objValue) || jsCell.TryGetValue("v", out objValue))
                                {
                                    string strValue = objValue.ToString();
                                    bool cellIsText = false;
                                    object styleName = null;//判断样式是否为文本
                                    // The style is found by name in lstTextStyles. Under a text
                                    // style, "007" is stored as the string "007"; otherwise it
                                    // becomes the decimal 7.
                                    if (jsCell.TryGetValue("style", out styleName) || jsCell.TryGetValue("s", out styleName))
                                    {
                                        if (lstTextStyles.Contains(styleName.ToString()))
                                        {
                                            cellIsText = true;
                                        }
                                    }

                                    //对json中的数值单元格进行格式控制
                                    if (StringUtils.IsNumeric(strValue)&&cellIsText==false)
                                    {
                                        sheetView.SetValue(rowIndex, colIndex, Convert.ToDecimal(strValue));
                                    }
                                    else
                                    {
                                        //过滤\n为\r\n
                                        strValue = Regex.Replace(strValue, "(?<!\r)\n", "\r\n");
                                        // Each lone \n in the value was replaced with \r\n just
                                        // above, while the lookbehind leaves an existing \r\n
                                        // alone, so "a\nb\r\nc" becomes "a\r\nb\r\nc".
                                        sheetView.SetValue(rowIndex, colIndex, strValue);
                                    }
                                }

                                //赋值单元格的公式
                                object objFormula = null;
                                // Formulas that contain '!' are deferred into dctRefSheetFormula
                                // and set by Json2Spread once every sheet exists. All other
                                // formulas are set at once on this sheet.
                                if (jsCell.TryGetValue("formula", out objFormula) || jsCell.TryGetValue("f", out objFormula))
                                {
                                    string theformula = Convert.ToString(objFormula);
                                    if (theformula.Contains("!"))
                                    {
                                        dctRefSheetFormula.Add(new Tuple<string, int, int>(sheetView.SheetName, rowIndex, colIndex), theformula);
                                    }
                                    else
                                    {
                                        sheetView.SetFormula(rowIndex, colIndex, theformula);
                                    }
                                }

                                // 标签
                                object objTag = null;
                                if (jsCell.TryGetValue("tag", out objTag) || jsCell.TryGetValue("t", out objTag))
                                {
                                    // The tag object is stored exactly as it came from the JSON.
                                    sheetView.SetTag(rowIndex, colIndex, objTag);
                                }
                            }

                            //单元格样式
                            SetCellStyle(sheetView, rowIndex, colIndex, jsCell);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// An object style is built into a StyleInfo and applied to this cell only. Any other value
        /// is treated as the name of a named style and stored as StyleName, which
        /// GetReportStyleInfo reads later to group the cells of each named style.
        /// </summary>
        private static void SetCellStyle(SheetView sheetView, int rowIndex, int colIndex, JSONObject jsColData)
        {

            object objStyle = null;
            if (jsColData.TryGetValue("style", out objStyle) || jsColData.TryGetValue("s", out objStyle))
            {
                JSONObject jsStyle = objStyle as JSONObject;
                if (jsStyle != null)
                {
                    StyleInfo styles = BuildStyleInfo(jsStyle);
                    // 应用样式
                    sheetView.SetStyleInfo(rowIndex, colIndex, styles);
                }
                else
                {
                    sheetView.Cells[rowIndex, colIndex].StyleName = Convert.ToString(objStyle);
                }
            }
        }
        #endregion

        #region Framework

        /// <summary>
        /// Style 1 gives a solid side of width 1, style 5 a solid side of width 2, and style 6 a
        /// side of width 3 with a compound array. Any other number returns null, which drops that
        /// side from the border.
        /// </summary>
        private static ComplexBorderSide GetBorderStyle(object objBorderStyle)
        {
            JSONObject jsBorderStyle = objBorderStyle as JSONObject;
            // 获得线条样式
            int style = jsBorderStyle.GetInt("style");
            // 获得颜色
            string strColor = string.Empty;
            Color color = Color.Black;
            // The color defaults to black. It is parsed only when a color key is present and
            // differs from "rgb(100, 100, 100)", which also stays black.
            if (jsBorderStyle.TryGetValue<string>("color", "", out strColor) && strColor != "rgb(100, 100, 100)")
            {
                color = RgbToColor(strColor);
            }
            // 应用线条样式
            ComplexBorderSide complexBorderSide = null;
            switch (style)
            {
                case 1:
                    complexBorderSide = new ComplexBorderSide(color, 1, System.Drawing.Drawing2D.DashStyle.Solid);
                    break;
                case 5:
                    complexBorderSide = new ComplexBorderSide(color, 2, System.Drawing.Drawing2D.DashStyle.Solid);
                    break;
                case 6:
                    complexBorderSide = new ComplexBorderSide(color, 3, System.Drawing.Drawing2D.DashStyle.Solid, null, new float[] { 0f, 0.33f, 0.66f, 1 });
                    break;
                default:
                    break;
            }

            return complexBorderSide;
        }

        /// <summary>
        /// Strips "rgb" and the parentheses, splits on commas and parses each trimmed part.
        /// "rgb(255, 128, 0)" gives Color 255, 128, 0 with full alpha. A string with fewer than
        /// three parts, or with parts that are not whole numbers, throws.
        /// </summary>
        private static Color RgbToColor(string rgb)
        {
            string[] rgbParts = rgb.Replace("rgb", "").Replace("(", "").Replace(")", "").Split(new char[] { ',' });//去除前缀("rgb")、括号，并以逗号隔开
            List<int> rgbValues = rgbParts.Select(s => Convert.ToInt32(s.Trim())).ToList();//每项转成整型
            Color currentColor = Color.FromArgb(rgbValues[0], rgbValues[1], rgbValues[2]);
            return currentColor;
        }



        /// <summary>
        /// 得到Fp所有标签的样式
        /// </summary>
        /// <param name="spread"></param>
        /// <returns></returns>
        private static Dictionary<string, Dictionary<int, List<EKDSelection>>> GetReportStyleInfo(FpSpread spread)
        {

            // Scans every cell of each sheet in row-major order, recording each non-blank
            // StyleName as a one-cell selection under its name and sheet index. Once a sheet is
            // scanned, its whole style model is cleared, which removes named and inline styles
            // alike. MergeCells then turns the one-cell lists into rectangles.
            Dictionary<string, Dictionary<int, List<EKDSelection>>> dctStyleNameCells = new Dictionary<string, Dictionary<int, List<EKDSelection>>>();
            for (int i = 0; i < spread.Sheets.Count; i++)
            {
                SheetView sheet = spread.Sheets[i];
                for (int rowIndex = 0; rowIndex < sheet.RowCount; rowIndex++)
                {
                    for (int colIndex = 0; colIndex < sheet.ColumnCount; colIndex++)
                    {
                        string strCellStyleName = sheet.Cells[rowIndex, colIndex].StyleName;
                        GetStyleNameCells(dctStyleNameCells, i, rowIndex, colIndex, strCellStyleName);
                    }
                }
                DefaultSheetStyleModel styleModel = (DefaultSheetStyleModel)sheet.Models.Style;
                styleModel.Clear(0, 0, sheet.RowCount, sheet.ColumnCount);
            }
            return MergeCells(spread, dctStyleNameCells);
        }

        /// <summary>
        /// 设置新的属性名称防止重复
        /// </summary>
        /// <param name="dctStyleInfos"></param>
        /// <returns></returns>
        private static string GetNewStyleName(Dictionary<string, StyleInfo> dctStyleInfos)
        {
            // Returns "K" followed by a non-negative random integer, drawing again until the name
            // is not already a key of dctStyleInfos.
            Random randObj = new Random();
            string tmpName = "K" + randObj.Next().ToString();
            while (dctStyleInfos.ContainsKey(tmpName))
            {
                tmpName = "K" + randObj.Next().ToString();
            }
            return tmpName;
        }

        /// <summary>
        /// Merges each style's one-cell selections per sheet in two passes. The first grows every
        /// cell downward while the cell directly below has the same style, giving vertical runs.
        /// The second grows each run rightward while the next column has a run with the same start
        /// and end rows. For cells (0,0), (1,0), (0,1) and (1,1), the first pass gives (0,0)-(1,0)
        /// and (0,1)-(1,1), and the second gives (0,0)-(1,1). Both passes rely on the input being
        /// in row-major order, so each run is met first at its top or leftmost part.
        /// </summary>
        private static Dictionary<string, Dictionary<int, List<EKDSelection>>> MergeCells(FpSpread spread,
            Dictionary<string, Dictionary<int, List<EKDSelection>>> dctStyleNameCells)
        {
            Dictionary<string, Dictionary<int, List<EKDSelection>>> dctStyleNameCellsRet = new Dictionary<string, Dictionary<int, List<EKDSelection>>>();
            foreach (var tmpPair in dctStyleNameCells)
            {
                var sheetCells = new Dictionary<int, List<EKDSelection>>();
                foreach (var sheetCell in tmpPair.Value)
                {
                    var listTmpSel = sheetCell.Value;
                    var dctTmpSel = listTmpSel.ToDictionary(o => String.Format("{0}_{1}_{2}_{3}", o.StartRow, o.StartColumn, o.EndRow, o.EndColumn));
                    var listTmpSelTmp = new List<EKDSelection>();
                    Dictionary<string, EKDSelection> dictMergeCells = new Dictionary<string, EKDSelection>();
                    var sheetIndex = sheetCell.Key;
                    var sheet = spread.Sheets[sheetIndex];
                    foreach (var tmpSel in listTmpSel)
                    {
                        if (dictMergeCells.ContainsKey(String.Format("{0}_{1}_{2}_{3}", tmpSel.StartRow, tmpSel.StartColumn, tmpSel.EndRow, tmpSel.EndColumn)))
                        {
                            continue;
                        }
                        // The loop reaches RowCount so a run that ends at the last row is closed
                        // there. Every cell it absorbs is recorded in dictMergeCells, so that cell
                        // is skipped when the outer loop reaches it.
                        for (int tmpNumRow = tmpSel.StartRow; tmpNumRow <= sheet.RowCount; tmpNumRow++)
                        {
                            var tmpSelTmp = new EKDSelection(tmpNumRow, tmpSel.StartColumn, tmpNumRow, tmpSel.EndColumn);
                            if (tmpNumRow == sheet.RowCount)
                            {
                                var newSel = new EKDSelection(tmpSel.StartRow, tmpSel.StartColumn, tmpNumRow - 1, tmpSel.EndColumn);
                                listTmpSelTmp.Add(newSel);
                                break;
                            }
                            else if (dctTmpSel.ContainsKey(String.Format("{0}_{1}_{2}_{3}", tmpSelTmp.StartRow, tmpSelTmp.StartColumn, tmpSelTmp.EndRow, tmpSelTmp.EndColumn)))
                            {
                                dictMergeCells.Add(String.Format("{0}_{1}_{2}_{3}", tmpSelTmp.StartRow, tmpSelTmp.StartColumn, tmpSelTmp.EndRow, tmpSelTmp.EndColumn), tmpSelTmp);
                                continue;
                            }
                            else
                            {
                                var newSel = new EKDSelection(tmpSel.StartRow, tmpSel.StartColumn, tmpNumRow - 1, tmpSel.EndColumn);
                                listTmpSelTmp.Add(newSel);
                                break;
                            }
                        }
                    }
                    var listTmpSel1 = new List<EKDSelection>();
                    var dctTmpSel1 = listTmpSelTmp.ToDictionary(o => String.Format("{0}_{1}_{2}_{3}", o.StartRow, o.StartColumn, o.EndRow, o.EndColumn));
                    dictMergeCells.Clear();
                    foreach (var tmpSel in listTmpSelTmp)
                    {
                        if (dictMergeCells.ContainsKey(string.Format("{0}_{1}_{2}_{3}", tmpSel.StartRow, tmpSel.StartColumn, tmpSel.EndRow, tmpSel.EndColumn)))
                        {
                            continue;
                        }
                        // Only runs with exactly the same StartRow and EndRow join. A run that
                        // overlaps another only partly stays a separate rectangle.
                        for (int tmpNumCol = tmpSel.StartColumn; tmpNumCol <= sheet.ColumnCount; tmpNumCol++)
                        {
                            var tmpSelTmp = new EKDSelection(tmpSel.StartRow, tmpNumCol, tmpSel.EndRow, tmpNumCol);
                            if (tmpNumCol == sheet.ColumnCount)
                            {
                                var newSel = new EKDSelection(tmpSel.StartRow, tmpSel.StartColumn, tmpSel.EndRow, tmpNumCol - 1);
                                listTmpSel1.Add(newSel);
                                break;
                            }
                            else if (dctTmpSel1.ContainsKey(string.Format("{0}_{1}_{2}_{3}", tmpSelTmp.StartRow, tmpSelTmp.StartColumn, tmpSelTmp.EndRow, tmpSelTmp.EndColumn)))
                            {
                                dictMergeCells.Add(string.Format("{0}_{1}_{2}_{3}", tmpSelTmp.StartRow, tmpSelTmp.StartColumn, tmpSelTmp.EndRow, tmpSelTmp.EndColumn), tmpSelTmp);
                                continue;
                            }
                            else
                            {
                                var newSel = new EKDSelection(tmpSel.StartRow, tmpSel.StartColumn, tmpSel.EndRow, tmpNumCol - 1);
                                listTmpSel1.Add(newSel);
                                break;
                            }
                        }
                    }
                    // The result has the same shape as the input: style name, then sheet index,
                    // then a list of rectangles.
                    sheetCells.Add(sheetIndex, listTmpSel1);
                }
                dctStyleNameCellsRet[tmpPair.Key] = sheetCells;
            }
            return dctStyleNameCellsRet;
        }

        private static void GetStyleNameCells(Dictionary<string, Dictionary<int, List<EKDSelection>>> dctStyleNameCells,
            int sheetIndex, int rowIndex, int columnIndex, string strCellStyleName)
        {
            // Cells with no style name are not recorded. Selections are appended in call order,
            // which GetReportStyleInfo keeps row-major as MergeCells requires.
            if (string.IsNullOrWhiteSpace(strCellStyleName))
            {
                return;
            }
            if (!dctStyleNameCells.ContainsKey(strCellStyleName))
            {
                Dictionary<int, List<EKDSelection>> sheetCell = new Dictionary<int, List<EKDSelection>>();
                sheetCell.Add(sheetIndex, new List<EKDSelection> { new EKDSelection(rowIndex, columnIndex, rowIndex, columnIndex) });
                dctStyleNameCells.Add(strCellStyleName, sheetCell);
            }
            else
            {
                Dictionary<int, List<EKDSelection>> sheetCell = new Dictionary<int, List<EKDSelection>>();
                if (dctStyleNameCells.TryGetValue(strCellStyleName, out sheetCell))
                {
                    if (sheetCell.ContainsKey(sheetIndex))
                    {
                        sheetCell[sheetIndex].Add(new EKDSelection(rowIndex, columnIndex, rowIndex, columnIndex));
                    }
                    else
                    {
                        sheetCell.Add(sheetIndex, new List<EKDSelection> { new EKDSelection(rowIndex, columnIndex, rowIndex, columnIndex) });
                    }
                }

            }
        }

        #endregion
    }
}
