/*
 * Converts a FarPoint Spread workbook, built from a report or passed in directly, into a nested
 * JSON object of sheets, cell data, comments, row and column sizes, spans and named styles.
 * WriteToJson walks each sheet, then each row and column, building cell JSON that either names a
 * shared style or carries an inline style, value, formula, tag or hyperlink. Style conversion
 * turns fonts, colors, alignment, borders, lock state and cell types into JSON fields and
 * number-format strings. Two instance dictionaries collect state during the walk: which named
 * styles each sheet uses, and which sheets contain a locked cell.
 */
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDSReportEntity.Entity;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.KDS20Lib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.KDSSpreadEntity.Util
{
    public class SpreadToJson
    {
        private const int _defRowHeight = 20;
        private const int _defColWidth = 62;
        private EKDReport _report;
        /// <summary>
        /// Sheet name to true for every sheet found to hold a locked cell, whether through an
        /// inline style or a locked named style the sheet uses. Entries are only ever set to true
        /// and persist for the life of the instance.
        /// </summary>
        private Dictionary<string, bool> _dctSheetHasLockedCell = new Dictionary<string, bool>();
        /// <summary>
        /// Sheet name to the set of named-style names its cells reference. GetCellJson fills it
        /// during the sheet walk, and the named-style pass later reads it to mark sheets with
        /// locked cells.
        /// </summary>
        private Dictionary<string, HashSet<string>> _dctSheetStyleNames = new Dictionary<string, HashSet<string>>();

        public SpreadToJson()
        {
        }

        /// <summary>
        /// The report stored here is the one read by the EKDReport2Json overload that takes no
        /// report argument; the parameterless constructor leaves it unset.
        /// </summary>
        public SpreadToJson(EKDReport report)
        {
            _report = report;
        }

        /// <summary>
        /// Converts the stored report and also hands back the spread's named styles and the
        /// locked-sheet map. The map is only complete after WriteToJson returns, so it is assigned
        /// after the conversion.
        /// </summary>
        public JSONObject EKDReport2Json(out NamedStyleCollection namedStyles, out Dictionary<string, bool> dctSheetHasLockedCell)
        {
            using (FpSpread fpSpread = _report.TurnToSpread())
            {
                // Styles are initialised on the spread before its NamedStyles collection is
                // captured and before any cell is read, so both the output parameter and the JSON
                // see the initialised styles.
                _report.InitKDSStyle(fpSpread);
                namedStyles = fpSpread.NamedStyles;
                // A trailing sheet named "LastEmptySheet" is dropped before serializing, so it
                // counts in neither sheetCount nor the sheets object.
                if (fpSpread.Sheets[fpSpread.Sheets.Count - 1].SheetName == "LastEmptySheet")
                {
                    fpSpread.Sheets.RemoveAt(fpSpread.Sheets.Count - 1);
                }
                var json = WriteToJson(fpSpread);
                dctSheetHasLockedCell = _dctSheetHasLockedCell;
                return json;
            }
        }

        /// <summary>
        /// Same conversion as the other overload but for a report supplied by the caller, and
        /// without returning named styles or the locked-sheet map.
        /// </summary>
        public JSONObject EKDReport2Json(EKDReport report)
        {
            using (FpSpread fpSpread = report.TurnToSpread())
            {
                report.InitKDSStyle(fpSpread);
                if (fpSpread.Sheets[fpSpread.Sheets.Count - 1].SheetName == "LastEmptySheet")
                {
                    fpSpread.Sheets.RemoveAt(fpSpread.Sheets.Count - 1);
                }
                var json = WriteToJson(fpSpread);
                return json;
            }
        }

        /// <summary>
        /// The fixed "version" value is written as is. Sheets are serialized before named styles on
        /// purpose: GetSheetsJson fills _dctSheetStyleNames, which GetNamedStylesJson needs in
        /// order to tell which sheets use a locked named style. Swapping the two calls would leave
        /// that lookup empty.
        /// </summary>
        public JSONObject WriteToJson(FpSpread spread)
        {
            JSONObject jSONObject = new JSONObject();
            jSONObject.Add("version", "12.0.0");
            jSONObject.Add("sheetCount", spread.Sheets.Count);
            jSONObject.Add("activeSheetIndex", spread.ActiveSheetIndex);
            jSONObject.Add("sheets", GetSheetsJson(spread));
            jSONObject.Add("namedStyles", GetNamedStylesJson(spread));
            return jSONObject;
        }

        /// <summary>
        /// Sheets are keyed by their name in the result, and each sheet's position is added as an
        /// "index" field so order can be recovered.
        /// </summary>
        private JSONObject GetSheetsJson(FpSpread spread)
        {
            JSONObject jSONObject = new JSONObject();
            for (int i = 0; i < spread.Sheets.Count; i++)
            {
                SheetView sheetView = spread.Sheets[i];
                JSONObject sheetJson = GetSheetJson(sheetView);
                sheetJson.Add("index", i);
                jSONObject.Add(sheetView.SheetName, sheetJson);
            }
            return jSONObject;
        }

        private JSONObject GetSheetJson(SheetView sheet)
        {
            JSONObject jSONObject = new JSONObject();
            jSONObject.Add("name", sheet.SheetName);
            // The exported row count is capped at 50 rows past the last non-empty row, and the
            // column count at 10 columns past the last non-empty column. Example: RowCount 500
            // with 30 non-empty rows gives 80; RowCount 60 with 30 non-empty rows stays 60.
            int rowCount = sheet.RowCount;
            if (sheet.NonEmptyRowCount + 50 < rowCount)
            {
                rowCount = sheet.NonEmptyRowCount + 50;
            }
            int columnCount = sheet.ColumnCount;
            if (sheet.NonEmptyColumnCount + 10 < columnCount)
            {
                columnCount = sheet.NonEmptyColumnCount + 10;
            }
            jSONObject.Add("rowCount", rowCount);
            jSONObject.Add("columnCount", columnCount);
            jSONObject.Add("activeRow", sheet.ActiveRowIndex);
            jSONObject.Add("activeCol", sheet.ActiveColumnIndex);
            jSONObject.Add("frozenRowCount", sheet.FrozenRowCount);
            jSONObject.Add("frozenColCount", sheet.FrozenColumnCount);
            jSONObject.Add("theme", "Office");
            // Comments are gathered while the cell data is built and only added to the sheet when
            // at least one cell carries a note.
            JSONArray jsComments = new JSONArray();
            jSONObject.Add("data", GetSheetDataJson(sheet, out jsComments));
            if (jsComments.Count > 0)
            {
                jSONObject.Add("comments", jsComments);
            }
            // Row and column headers get the same default node, a style with themeFont "Body".
            jSONObject.Add("rowHeaderData", GetDefaultDataNode());
            jSONObject.Add("colHeaderData", GetDefaultDataNode());
            jSONObject.Add("rows", GetRowsSize(sheet));
            jSONObject.Add("columns", GetColsSize(sheet));
            jSONObject.Add("spans", GetSpans(sheet));
            return jSONObject;
        }

        private JSONObject GetSheetDataJson(SheetView sheet, out JSONArray jsComments)
        {
            JSONObject jSONObject = new JSONObject();
            jsComments = new JSONArray();
            jSONObject.Add("dataTable", GetDataTableJson(sheet, out jsComments));
            return jSONObject;
        }

        /// <summary>
        /// Writes one entry per row keyed by the row index as a string, covering every row of the
        /// sheet rather than the trimmed rowCount. Comments from all rows are appended to the
        /// single array handed out here.
        /// </summary>
        private JSONObject GetDataTableJson(SheetView sheet, out JSONArray jsComments)
        {
            JSONObject jSONObject = new JSONObject();
            jsComments = new JSONArray();
            for (int i = 0; i < sheet.RowCount; i++)
            {
                jSONObject.Add(i.ToString(), GetColJson(sheet, i, jsComments));
            }
            return jSONObject;
        }

        /// <summary>
        /// Builds one row: a cell is written under its column index only when its JSON has at least
        /// one field, so blank cells are left out. A non-blank note on a cell becomes a separate
        /// comment entry whether or not the cell itself was written.
        /// </summary>
        private JSONObject GetColJson(SheetView sheet, int rIndex, JSONArray jsComments)
        {
            JSONObject jSONObject = new JSONObject();
            for (int i = 0; i < sheet.ColumnCount; i++)
            {
                Cell cell = sheet.Cells[rIndex, i];
                JSONObject cellJson;
                if ((cellJson = GetCellJson(sheet, cell)).Count > 0)
                {
                    jSONObject.Add(i.ToString(), cellJson);
                }
                if (!string.IsNullOrWhiteSpace(cell.Note))
                {
                    JSONObject comment = new JSONObject();
                    comment.Add("rowIndex", rIndex);
                    comment.Add("colIndex", i);
                    comment.Add("text", cell.Note);
                    // Each comment gets a stacking order of 1000 plus its row and column indexes;
                    // for example a note at row 3, column 2 gets 1005.
                    comment.Add("zIndex", 1000 + rIndex + i);
                    jsComments.Add(comment);
                }
            }
            return jSONObject;
        }

        /// <summary>
        /// A cell with a style name references that named style by name only; otherwise the sheet's
        /// resolved style for the cell is converted inline, and omitted if it yields no fields.
        /// </summary>
        private JSONObject GetCellJson(SheetView sheet, Cell cell)
        {
            JSONObject jSONObject = new JSONObject();
            if (!string.IsNullOrWhiteSpace(cell.StyleName))
            {
                jSONObject.Add("style", cell.StyleName);
                // Records that this sheet uses the named style, so a locked named style can later
                // be traced back to the sheets that use it.
                if (_dctSheetStyleNames.ContainsKey(sheet.SheetName))
                {
                    _dctSheetStyleNames[sheet.SheetName].Add(cell.StyleName);
                }
                else
                {
                    _dctSheetStyleNames.Add(sheet.SheetName, new HashSet<string> { cell.StyleName });
                }

            }
            else
            {
                StyleInfo styleInfo = sheet.GetStyleInfo(cell.Row.Index, cell.Column.Index);
                if (styleInfo != null)
                {
                    JSONObject styleInfoJson = GetStyleInfoJson(sheet, styleInfo);
                    if (styleInfoJson.Count > 0)
                    {
                        jSONObject.Add("style", styleInfoJson);
                    }
                }
            }
            // A tag of the form "HyperLink:[key]|..." becomes a hyperlink. Example:
            // "HyperLink:[A1]|x" is split at '|' to "HyperLink:[A1]", then the prefix and ']' are
            // removed, leaving "A1" as both value and link key.
            string tag = Convert.ToString(cell.Tag);
            if (tag.StartsWith("HyperLink:"))
            {
                string strKey = tag.Split('|')[0].Replace("HyperLink:[", "").Replace("]", "");
                jSONObject.Add("value", strKey);
                jSONObject.Add("hyperlink", GetHyperLinkCellType(strKey));
                // Returning here means a hyperlink cell never writes its own value, formula or
                // tag.
                return jSONObject;
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(cell.Value))
            {
                jSONObject.Add("value", cell.Value);
            }

            if (!string.IsNullOrWhiteSpace(cell.Formula))
            {
                jSONObject.Add("formula", cell.Formula);
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(cell.Tag))
            {
                jSONObject.Add("tag", cell.Tag);
            }
            return jSONObject;
        }

        public JSONObject GetHyperLinkCellType(string text)
        {
            JSONObject jSONObject = new JSONObject();
            jSONObject.Add("url", string.Format("sjs://{0}", text));
            jSONObject.Add("linkColor", "#0066cc");
            jSONObject.Add("visitedLinkColor", "#3399ff");
            jSONObject.Add("tooltip", text);
            jSONObject.Add("target", 0);
            jSONObject.Add("drawUnderline", false);
            jSONObject.Add("isVisited", true);
            jSONObject.Add("command", "");
            return jSONObject;
        }

        public JSONObject GetDefaultDataNode()
        {
            JSONObject style = new JSONObject();
            style.Add("themeFont", "Body");
            JSONObject defaultDataNode = new JSONObject();
            defaultDataNode.Add("style", style);
            JSONObject headerData = new JSONObject();
            headerData.Add("defaultDataNode", defaultDataNode);
            return headerData;
        }

        /// <summary>
        /// One entry per row up to the last non-empty row, so the array position matches the row
        /// index. Heights from 18 to 22 inclusive are written as null to keep the default size;
        /// anything else is written explicitly. Example: 25 gives {"size":25}, 20 gives null.
        /// </summary>
        public JSONArray GetRowsSize(SheetView sheet)
        {
            JSONArray jSONArray = new JSONArray();
            for (int i = 0; i < sheet.NonEmptyRowCount; i++)
            {
                Row row = sheet.Rows[i];
                float height = row.Height;
                if (height > 22f || height < 18f)
                {
                    JSONObject jSONObject = new JSONObject();
                    jSONObject.Add("size", height);
                    jSONArray.Add(jSONObject);
                }
                else
                {
                    jSONArray.Add(null);
                }
            }
            return jSONArray;
        }

        /// <summary>
        /// Works like GetRowsSize for columns: widths from 60 to 64 inclusive become null
        /// placeholders, and any other width is written as {"size": width} at the column's index.
        /// </summary>
        public JSONArray GetColsSize(SheetView sheet)
        {
            JSONArray jSONArray = new JSONArray();
            for (int i = 0; i < sheet.NonEmptyColumnCount; i++)
            {
                Column column = sheet.Columns[i];
                float width = column.Width;
                if (width > 64f || width < 60f)
                {
                    JSONObject jSONObject = new JSONObject();
                    jSONObject.Add("size", width);
                    jSONArray.Add(jSONObject);
                }
                else
                {
                    jSONArray.Add(null);
                }
            }
            return jSONArray;
        }

        /// <summary>
        /// Scans only the non-empty region and records every cell whose row or column span is not
        /// 1. Example: a cell at row 2, column 1 spanning 2 rows and 3 columns gives
        /// {"row":2,"rowCount":2,"col":1,"colCount":3}.
        /// </summary>
        public JSONArray GetSpans(SheetView sheet)
        {
            JSONArray jSONArray = new JSONArray();
            for (int i = 0; i < sheet.NonEmptyRowCount; i++)
            {
                for (int j = 0; j < sheet.NonEmptyColumnCount; j++)
                {
                    Cell cell = sheet.Cells[i, j];
                    if (cell.ColumnSpan != 1 || cell.RowSpan != 1)
                    {
                        JSONObject jSONObject = new JSONObject();
                        jSONObject.Add("row", i);
                        jSONObject.Add("rowCount", cell.RowSpan);
                        jSONObject.Add("col", j);
                        jSONObject.Add("colCount", cell.ColumnSpan);
                        jSONArray.Add(jSONObject);
                    }
                }
            }
            return jSONArray;
        }

        /// <summary>
        /// Each named style is converted with no sheet, which sends lock handling down the path
        /// that looks up which sheets use the style by name.
        /// </summary>
        private JSONArray GetNamedStylesJson(FpSpread spread)
        {
            JSONArray jSONArray = new JSONArray();
            foreach (NamedStyle item in spread.NamedStyles)
            {
                JSONObject styleInfoJson = GetStyleInfoJson(item);
                styleInfoJson.Add("name", item.Name);
                jSONArray.Add(styleInfoJson);
            }
            return jSONArray;
        }

        private JSONObject GetStyleInfoJson(StyleInfo styleInfo)
        {
            // Passing a null sheet is only valid for a NamedStyle, because the lock branch casts
            // styleInfo to NamedStyle when no sheet is given.
            return GetStyleInfoJson(null, styleInfo);
        }

        private JSONObject GetStyleInfoJson(SheetView sheet, StyleInfo styleInfo)
        {
            JSONObject jSONObject = new JSONObject();
            if (styleInfo.Font != null)
            {
                // The font is written as a CSS-like shorthand, optional "italic " and "bold " then
                // size in points and family name. Example: a bold 10pt Arial font gives "bold 10pt
                // Arial".
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                if (styleInfo.Font.Italic)
                {
                    stringBuilder.Append("italic ");
                }
                if (styleInfo.Font.Bold)
                {
                    stringBuilder.Append("bold ");
                }
                stringBuilder.AppendFormat("{0}pt ", styleInfo.Font.Size);
                stringBuilder.Append(styleInfo.Font.Name);
                if (stringBuilder.Length > 0)
                {
                    jSONObject.Add("font", stringBuilder.ToString());
                }
                if (styleInfo.Font.Underline)
                {
                    jSONObject.Add("textDecoration", 1);
                }
            }
            // Pure black foreground is left out of the output; any other color is written as an
            // rgb(...) string.
            Color foreColor = styleInfo.ForeColor;
            if (foreColor.R != 0 || foreColor.G != 0 || foreColor.B != 0)
            {
                jSONObject.Add("foreColor", $"rgb({foreColor.R}, {foreColor.G}, {foreColor.B})");
            }
            // The alignment enum is read as its integer value; values of 1 or below are omitted
            // and higher values are shifted down by one. Example: 2 is written as 1.
            int hAlign = (int)styleInfo.HorizontalAlignment;
            if (hAlign > 1)
            {
                jSONObject.Add("hAlign", hAlign - 1);
            }
            // Background is written only when it is neither pure white nor pure black, so both of
            // those leave the field absent.
            Color backColor = styleInfo.BackColor;
            if (backColor.R != 255 || backColor.G != 255 || backColor.B != 255)
            {
                if (backColor.R != 0 || backColor.G != 0 || backColor.B != 0)
                {
                    jSONObject.Add("backColor", $"rgb({backColor.R}, {backColor.G}, {backColor.B})");
                }
            }
            if (styleInfo.Border != null)
            {
                // Only ComplexBorder styles produce border fields, and each side is written only
                // when its Draw flag is set.
                ComplexBorder complexBorder = styleInfo.Border as ComplexBorder;
                if (complexBorder != null)
                {
                    if (complexBorder.Bottom.Draw)
                    {
                        jSONObject.Add("borderBottom", GetBorderJson(complexBorder.Bottom));
                    }
                    if (complexBorder.Top.Draw)
                    {
                        jSONObject.Add("borderTop", GetBorderJson(complexBorder.Top));
                    }
                    if (complexBorder.Right.Draw)
                    {
                        jSONObject.Add("borderRight", GetBorderJson(complexBorder.Right));
                    }
                    if (complexBorder.Left.Draw)
                    {
                        jSONObject.Add("borderLeft", GetBorderJson(complexBorder.Left));
                    }
                }
            }
            // A locked style sets "locked" and marks sheets in _dctSheetHasLockedCell. With a
            // sheet, that sheet is marked directly; without one, every sheet whose recorded style
            // names include this named style is marked, which depends on the sheets having been
            // walked first.
            if (styleInfo.Locked)
            {
                jSONObject.Add("locked", true);
                if (sheet != null)
                {
                    _dctSheetHasLockedCell[sheet.SheetName] = true;
                }
                else
                {
                    foreach (var item in _dctSheetStyleNames)
                    {
                        if (item.Value.Contains(((NamedStyle)styleInfo).Name))
                        {
                            _dctSheetHasLockedCell[item.Key] = true;
                        }
                    }
                }
            }
            // The formatter is only added when GetFormatterJson returns a non-blank string; cell
            // types it does not recognise give an empty string and no field.
            if (styleInfo.Formatter != null)
            {
                string formatterJson = GetFormatterJson(styleInfo);
                if (!string.IsNullOrWhiteSpace(formatterJson))
                {
                    jSONObject.Add("formatter", formatterJson);
                }
            }
            // General and text cell types always get wordWrap, written as the string "true" rather
            // than a boolean.
            if (styleInfo.CellType is GeneralCellType || styleInfo.CellType is TextCellType)
            {
                jSONObject.Add("wordWrap", "true");
            }
            return jSONObject;
        }

        /// <summary>
        /// Picks a number-format string from the cell type. The checks run in a fixed order and the
        /// first matching type wins; a text cell type maps to "@", while general and date-time
        /// types pass their own format strings through as is.
        /// </summary>
        public string GetFormatterJson(StyleInfo styleInfo)
        {
            string result = string.Empty;
            if (styleInfo.CellType is NumberCellType numberCellType)
            {
                result = GetNumberFormatter(numberCellType);
            }
            else if (styleInfo.CellType is CurrencyCellType currencyCellType)
            {
                result = GetCurrencyFormat(currencyCellType);
            }
            else if (styleInfo.CellType is PercentCellType percentCellType)
            {
                // Percent formats use a thousands separator only when the separator is non-blank.
                // "0".PadRight(n, '0') yields n zeros for n of 1 or more, so 2 decimal places
                // gives "0.00%" without a separator and "#,##0.00%" with one.
                if (string.IsNullOrWhiteSpace(percentCellType.Separator))
                {
                    if (percentCellType.DecimalPlaces > 0)
                    {
                        result = "0." + "0".PadRight(percentCellType.DecimalPlaces, '0') + "%";
                    }
                    else
                    {
                        result = "0%";
                    }
                }
                else if (percentCellType.DecimalPlaces > 0)
                {
                    result = "#,##0." + "0".PadRight(percentCellType.DecimalPlaces, '0') + "%";
                }
                else
                {
                    result = "#,##0%";
                }
            }
            else if (styleInfo.CellType is KDAccountCellType accountCellType)
            {
                result = GetAccountingFormat(accountCellType);
            }
            else if (styleInfo.CellType is GeneralCellType generalCellType)
            {
                result = generalCellType.FormatString;
            }
            else if (styleInfo.CellType is DateTimeCellType dateTimeCellType)
            {
                result = dateTimeCellType.UserDefinedFormat;
            }
            else if (styleInfo.CellType is TextCellType textCellType)
            {
                result = "@";
            }
            return result;
        }

        /// <summary>
        /// Builds a currency format in three steps: the base pattern with an optional red negative
        /// section, then decimal places, then the currency symbol added to each section.
        /// </summary>
        private string GetCurrencyFormat(CurrencyCellType currencyCellType)
        {
            string format = "#,##0";
            if (currencyCellType.NegativeRed)
            {
                if (currencyCellType.NegativeFormat == CurrencyNegativeFormat.ParenthesesSymbolBefore)
                {
                    format = "#,##0;[Red]#,##0";
                }
                else
                {
                    format = "#,##0;[Red]-#,##0";
                }
            }
            string currencySymbol = currencyCellType.CurrencySymbol;
            if (currencyCellType.DecimalPlaces > 0)
            {
                string zeros = "";
                for (int i = 0; i < currencyCellType.DecimalPlaces; i++)
                {
                    zeros += '0';
                }
                // Every "#0" gets the decimals appended. Example: 2 decimals turn
                // "#,##0;[Red]#,##0" into "#,##0.00;[Red]#,##0.00".
                format = Regex.Replace(format, "#0", "#0." + zeros, RegexOptions.Compiled);
            }
            string[] sections = format.Split(';');
            // The culture id is derived from the symbol before the blank-symbol check, but it is
            // only used in the non-dollar branch below.
            string cultureName = GetCultureName(currencyCellType.CurrencySymbol);
            string currencyId = CultureNameToId(cultureName);
            if (string.IsNullOrWhiteSpace(currencySymbol))
            {
                return format;
            }
            // For "$" the symbol goes at the front of each section, after any "[Red]" marker.
            // Example: "#,##0.00;[Red]#,##0.00" becomes "$#,##0.00;[Red]$#,##0.00" once the
            // trailing ';' is removed.
            if (currencySymbol == "$")
            {
                format = "";
                for (int j = 0; j < sections.Length; j++)
                {
                    string section = sections[j];
                    int redIndex = section.IndexOf("[Red]");
                    int redLength = "[Red]".Length;
                    if (redIndex != -1)
                    {
                        format = format + section.Substring(0, redIndex + redLength) + "$" + section.Substring(redIndex + redLength) + ';';
                    }
                    else
                    {
                        format = format + "$" + section + ';';
                    }
                }
            }
            else
            {
                // Other symbols are written as a "[$symbol-id]" block after any "[Red]". Example:
                // "¥" maps to culture "zh-CHS", which falls to the default id "804", giving
                // "[$¥-804]#,##0".
                format = "";
                for (int k = 0; k < sections.Length; k++)
                {
                    string section = sections[k];
                    int redIndex = section.IndexOf("[Red]");
                    int redLength = "[Red]".Length;
                    if (redIndex != -1)
                    {
                        format = format + section.Substring(0, redIndex + redLength) + "[$" + currencySymbol + '-' + currencyId + ']' + section.Substring(redIndex + redLength) + ';';
                    }
                    else
                    {
                        format = format + "[$" + currencySymbol + '-' + currencyId + ']' + section + ';';
                    }
                }
            }
            // Each section was added with a ';' after it, so the final one is stripped to avoid an
            // empty last section.
            if (format != "" && format[format.Length - 1] == ';')
            {
                format = format.Substring(0, format.Length - 1);
            }
            return format;
        }

        /// <summary>
        /// Without a shown separator the base is "0", with one it is "#,##0", and NegativeRed adds
        /// a red negative section. Each '0' then gets the decimal places appended, so "0;[Red]0"
        /// with 2 places becomes "0.00;[Red]0.00".
        /// </summary>
        private string GetNumberFormatter(NumberCellType numberCellType)
        {
            string format = "0";
            if (string.IsNullOrWhiteSpace(numberCellType.Separator) || !numberCellType.ShowSeparator)
            {
                if (numberCellType.NegativeRed)
                {
                    format = "0;[Red]0";
                }
            }
            else if (numberCellType.NegativeRed)
            {
                format = "#,##0;[Red]#,##0";
            }
            else
            {
                format = "#,##0";
            }
            if (numberCellType.DecimalPlaces > 0)
            {
                string zeros = "";
                for (int i = 0; i < numberCellType.DecimalPlaces; i++)
                {
                    zeros += '0';
                }
                format = Regex.Replace(format, "0", "0." + zeros, RegexOptions.Compiled);
            }
            return format;
        }

        /// <summary>
        /// Starts from a four-section accounting pattern (positive, negative, zero, text), adds
        /// decimals to the "#0" digits, then rewrites the padding and parentheses in each section
        /// for the currency symbol.
        /// </summary>
        private string GetAccountingFormat(KDAccountCellType accountCellType)
        {
            string format = "_(* #,##0_);_(* (#,##0);_(* \"-\"_);_(@_)";
            string cultureName = GetCultureName(accountCellType.CurrencySymbol);
            string currencyId = CultureNameToId(cultureName);
            if (accountCellType.DecimalPlaces > 0)
            {
                string zeros = "";
                for (int i = 0; i < accountCellType.DecimalPlaces; i++)
                {
                    zeros += '0';
                }
                format = Regex.Replace(format, "#0", "#0." + zeros);
            }
            string[] sections = format.Split(';');
            string currencySymbol = accountCellType.CurrencySymbol;
            if (currencySymbol == "$")
            {
                currencySymbol = " $";
                // For "$", the positive section "_(* #,##0_)" becomes " $* #,##0 ": the "_(*" lead
                // is replaced with " $*" and "_)" with a space.
                string positive = Regex.Replace(sections[0], "_\\(\\*", currencySymbol + "*");
                positive = Regex.Replace(positive, "_\\)", " ");
                // The "_(*" lead is replaced before bare parentheses are touched, otherwise its
                // '(' would also turn into '-'. The negative section "_(* (#,##0)" ends up as " $*
                // -#,##0 ".
                string negative = Regex.Replace(sections[1], "_\\(\\*", currencySymbol + "*");
                negative = Regex.Replace(negative, "\\(", "-");
                negative = Regex.Replace(negative, "\\)", " ");
                string zero = Regex.Replace(sections[2], "_\\(\\*", currencySymbol + "*");
                zero = Regex.Replace(zero, "_\\)", " ");
                string textSection = Regex.Replace(sections[3], "_\\(", " ");
                textSection = Regex.Replace(textSection, "_\\)", " ");
                format = positive + ";" + negative + ";" + zero + ";" + textSection;
            }
            else
            {
                // The symbol "无" is written as a single space inside the "[$...]" block.
                if (currencySymbol == "无")
                {
                    currencySymbol = " ";
                }
                // Non-dollar symbols use a "_ [$symbol-id]*" lead and "_ " padding; the negative
                // section again swaps its parentheses for a leading '-' and trailing padding,
                // after the lead has been replaced.
                string positive = Regex.Replace(sections[0], "_\\(\\*", "_ [$" + currencySymbol + "-" + currencyId + "]*");
                positive = Regex.Replace(positive, "_\\)", "_ ");
                string negative = Regex.Replace(sections[1], "_\\(\\*", "_ [$" + currencySymbol + "-" + currencyId + "]*");
                negative = Regex.Replace(negative, "\\(", "-");
                negative = Regex.Replace(negative, "\\)", "_ ");
                string zero = Regex.Replace(sections[2], "_\\(\\*", "_ [$" + currencySymbol + "-" + currencyId + "]*");
                zero = Regex.Replace(zero, "_\\)", "_ ");
                string textSection = Regex.Replace(sections[3], "_\\(", "_ ");
                textSection = Regex.Replace(textSection, "_\\)", "_ ");
                format = positive + ";" + negative + ";" + zero + ";" + textSection;
            }
            return format;
        }

        /// <summary>
        /// Maps a currency symbol to a culture name; a blank or unrecognised symbol gives "zh-CHS",
        /// as does "¥".
        /// </summary>
        private string GetCultureName(string currencySymbol)
        {
            string result = "zh-CHS";
            if (!string.IsNullOrWhiteSpace(currencySymbol))
            {
                if (currencySymbol == "¥")
                {
                    result = "zh-CHS";
                }
                else if (currencySymbol == "$")
                {
                    result = "en-US";
                }
                else if (currencySymbol == "£")
                {
                    result = "en-GB";
                }
                else if (currencySymbol == "₩")
                {
                    result = "ko-kr";
                }
            }
            return result;
        }

        /// <summary>
        /// Only "zh-cn", "ja-jp" and "ko-kr" have cases, and anything else gives "804". Of the
        /// names GetCultureName returns, only "ko-kr" (from "₩") reaches a case, giving "412".
        /// </summary>
        private string CultureNameToId(string cultureName)
        {
            string result = "804";
            if (cultureName != null)
            {
                switch (cultureName)
                {
                    case "zh-cn":
                        result = "804";
                        break;
                    case "ja-jp":
                        result = "411";
                        break;
                    case "ko-kr":
                        result = "412";
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// The border color is left out when it is pure white, pure black or rgb(100, 100, 100);
        /// any other color is written as an rgb(...) string next to the style number.
        /// </summary>
        public JSONObject GetBorderJson(ComplexBorderSide border)
        {
            JSONObject jSONObject = new JSONObject();
            jSONObject.Add("style", ConvertToBorderStyle(border));
            if (!(border.Color.R == 255 && border.Color.G == 255 && border.Color.B == 255) && !(border.Color.R == 0 && border.Color.G == 0 && border.Color.B == 0) && !(border.Color.R == 100 && border.Color.G == 100 && border.Color.B == 100))
            {
                jSONObject.Add("color", $"rgb({border.Color.R}, {border.Color.G}, {border.Color.B})");
            }
            return jSONObject;
        }

        /// <summary>
        /// A solid 1-width line maps to 1. A solid line of width 2 or more with no compound array
        /// maps to 5. A solid 3-width line with a 4-entry compound array (two lines, as JsonToSpread
        /// builds style 6) maps to 6. Everything else maps to 0.
        /// </summary>
        private int ConvertToBorderStyle(ComplexBorderSide borderSide)
        {
            int result = 0;
            if (borderSide.DashStyle == DashStyle.Solid && borderSide.Width == 1)
            {
                result = 1;
            }
            else if (borderSide.DashStyle == DashStyle.Solid && borderSide.Width >= 2 && borderSide.CompoundArray.Length == 0)
            {
                result = 5;
            }
            else if (borderSide.DashStyle == DashStyle.Solid && borderSide.Width == 3 && borderSide.CompoundArray.Length == 4)
            {
                result = 6;
            }
            return result;
        }
    }
}
