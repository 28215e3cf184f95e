/*
 * Tests the conversion between the viewer's JSON layout and the spreadsheet model in both
 * directions. A layout is saved into a report, and the report is either turned back into a spread
 * or read back out as JSON. A sheet built in code is also written straight to JSON. Each test
 * builds its own report or sheet, so no state is shared between tests. The final theory checks
 * that every number-format family maps to its cell type and comes back as the same format string.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDSReportEntity.Entity;
using Kingdee.BOS.KDSSpreadEntity.Util;
using Kingdee.BOS.WinForm.KDS20Lib;
using Newtonsoft.Json.Linq;
using Xunit;

namespace KDSSpreadEntity.Tests
{
    /// <summary>
    /// One test a job: save a layout, open a saved report, write a spread built in code, and
    /// carry each format family there and back.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The saved workbook keeps the values, formulas, tags, notes, spans and sizes. Every
        /// styling fact is taken out of it: cells have no style name or style info, and there are
        /// no named styles. All of that goes to the separate style set checked below.
        /// </summary>
        [Fact]
        public void SaveLayoutWritesWorkbookWithoutStylesAndStyleSet()
        {
            EKDReport report = Layouts.Save(Layouts.TwoSheets);

            using (FpSpread spread = report.TurnToSpread())
            {
                Assert.Equal(new[] { "Data", "Sum" }, spread.Sheets.Select(s => s.SheetName));
                Assert.Equal(1, spread.ActiveSheetIndex);
                Assert.Empty(spread.NamedStyles);
                SheetView data = spread.Sheets[0];
                Assert.Equal((1, 2, 2, 1), (data.FrozenRowCount, data.FrozenColumnCount, data.ActiveRowIndex, data.ActiveColumnIndex));
                // The numeric value comes back as a decimal. The text "007" stays a string, so its
                // leading zeros survive.
                Assert.Equal(12.5m, data.Cells[1, 0].Value);
                Assert.Equal("007", data.Cells[0, 1].Value);
                Assert.Equal("SUM(A2:A3)", data.Cells[3, 0].Formula);
                Assert.Equal("Sum!A1", data.Cells[3, 1].Formula);
                Assert.Equal("T1", data.Cells[4, 0].Tag);
                // A hyperlink whose value is "Sum!A" becomes a tag that holds the full value, then
                // the part before '!', then the part after it, then False. Compare the case
                // without '!' further down.
                Assert.Equal("HyperLink:[Sum!A]|[Sum]|[A][False]", data.Cells[4, 1].Tag);
                Assert.Equal("note", data.Cells[0, 0].Note);
                Assert.Equal((2, 2), (data.Cells[5, 0].RowSpan, data.Cells[5, 0].ColumnSpan));
                Assert.Equal((40f, 100f), (data.Rows[1].Height, data.Columns[0].Width));
                Assert.Null(data.Cells[1, 0].StyleName);
                Assert.Null(data.GetStyleInfo(1, 0));
                Assert.Equal(7m, spread.Sheets[1].Cells[0, 0].Value);
            }

            // The style set is an array. Its first element lists [name, xml] pairs in the order of
            // the named styles. Its second element maps each style name, then each sheet index, to
            // the cell ranges that use that style.
            JArray styleSet = Layouts.StyleSet(report);
            Assert.Equal(new[] { "Txt", "Amt" }, styleSet[0].Select(pair => (string)pair[0]));
            Assert.Contains("<Style>", (string)styleSet[0][1][1]);
            // Amt covers one block on sheet 0, rows 1 to 2 and columns 0 to 1. The next test shows
            // matching cells (1,0) and (2,1) carrying Amt.
            Assert.Equal(Layouts.Json("[{ 'StartRow': 1, 'StartColumn': 0, 'EndRow': 2, 'EndColumn': 1 }]"), Layouts.Json(styleSet[1]["Amt"]["0"]));
            // Txt is used on both sheets, as the next test shows on Data and Sum, so it has two
            // entries.
            Assert.Equal(2, styleSet[1]["Txt"].Count());

            // No named styles array, and a hyperlink whose value holds no '!'.
            string plain = Layouts.Sheets("[]", "S", "{ 'data': { 'dataTable': { '0': { '0': { 'value': 'Sum', 'hyperlink': {} } } } } }");
            // Removing this exact text drops the named styles key, so Save runs with no named
            // styles array at all. If the helper's output spacing ever changes, Replace silently
            // does nothing and this case is no longer covered.
            using (FpSpread spread = Layouts.Save(plain.Replace("'namedStyles': [], ", "")).TurnToSpread())
            {
                // With no '!' in the value, the whole value serves as the sheet part and the cell
                // part is empty.
                Assert.Equal("HyperLink:[Sum]|[Sum]|[][False]", spread.Sheets[0].Cells[0, 0].Tag);
            }
        }

        /// <summary>
        /// Reading the saved report rebuilds the viewer JSON. Style names come back onto the cells
        /// from the style set, and named styles come back in their saved order. No locked entries
        /// are reported.
        /// </summary>
        [Fact]
        public void OpenSavedReportGivesViewerJsonWithStyleNamesAndNamedStyles()
        {
            EKDReport report = Layouts.Save(Layouts.TwoSheets);

            NamedStyleCollection namedStyles;
            Dictionary<string, bool> locked;
            JObject json = JObject.Parse(new SpreadToJson(report).EKDReport2Json(out namedStyles, out locked).ToString());

            Assert.Equal(Layouts.Json(json), Layouts.Json(Layouts.Open(report)));
            Assert.Equal(new[] { "Txt", "Amt" }, namedStyles.Select(s => s.Name));
            Assert.Empty(locked);
            Assert.Equal(1, (int)json["activeSheetIndex"]);
            Assert.Equal(Layouts.Json("[{ 'formatter': '@', 'wordWrap': 'true', 'name': 'Txt' }, { 'backColor': 'rgb(255, 255, 0)', 'formatter': '#,##0.00', 'name': 'Amt' }]"), Layouts.Json(json["namedStyles"]));
            JToken data = json["sheets"]["Data"];
            Assert.Equal((2, 2, 1), ((int)data["frozenColCount"], (int)data["activeRow"], (int)data["activeCol"]));
            JToken table = data["data"]["dataTable"];
            Assert.Equal(Layouts.Json("{ 'style': 'Amt', 'value': 12.5 }"), Layouts.Json(table["1"]["0"]));
            Assert.Equal(Layouts.Json("{ 'style': 'Txt', 'value': '007' }"), Layouts.Json(table["0"]["1"]));
            // A cell with a style but no value still appears in the data table, holding only its
            // style name.
            Assert.Equal(Layouts.Json("{ 'style': 'Amt' }"), Layouts.Json(table["2"]["1"]));
            Assert.Equal("Sum!A1", (string)table["3"]["1"]["formula"]);
            Assert.Equal(Layouts.Json("{ 'value': 'v', 'tag': 'T1' }"), Layouts.Json(table["4"]["0"]));
            Assert.Equal("Sum!A", (string)table["4"]["1"]["value"]);
            Assert.Equal("sjs://Sum!A", (string)table["4"]["1"]["hyperlink"]["url"]);
            Assert.Equal(Layouts.Json("[{ 'rowIndex': 0, 'colIndex': 0, 'text': 'note', 'zIndex': 1000 }]"), Layouts.Json(data["comments"]));
            Assert.Equal(Layouts.Json("[{ 'row': 5, 'rowCount': 2, 'col': 0, 'colCount': 2 }]"), Layouts.Json(data["spans"]));
            Assert.Equal(40, (int)data["rows"][1]["size"]);
            Assert.Equal(100, (int)data["columns"][0]["size"]);
            Assert.Equal("Txt", (string)json["sheets"]["Sum"]["data"]["dataTable"]["0"]["1"]["style"]);
        }

        /// <summary>
        /// This sheet is built in code rather than loaded from a report. Its style is set as
        /// StyleInfo, not a named style, so it must be written inline on the cell instead of as a
        /// style name.
        /// </summary>
        [Fact]
        public void WriteToJsonWritesInlineStylesCommentsSpansAndSizes()
        {
            SheetView sheet = new SheetView("S");
            sheet.RowCount = 5;
            sheet.ColumnCount = 3;
            StyleInfo style = new StyleInfo();
            style.Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold | FontStyle.Italic | FontStyle.Underline);
            style.ForeColor = Color.FromArgb(255, 0, 0);
            style.BackColor = Color.FromArgb(0, 128, 0);
            style.HorizontalAlignment = CellHorizontalAlignment.Right;
            style.Border = new ComplexBorder(null, null, null, new ComplexBorderSide(Color.FromArgb(0, 0, 255), 1, DashStyle.Solid));
            style.Locked = true;
            style.CellType = new TextCellType();
            sheet.SetStyleInfo(0, 0, style);
            sheet.SetValue(0, 0, "a");
            sheet.Cells[1, 2].Note = "n";
            sheet.Cells[0, 1].ColumnSpan = 2;
            sheet.Rows[0].Height = 30;
            sheet.Columns[0].Width = 100;
            JObject json;
            using (FpSpread spread = new FpSpread())
            {
                spread.Sheets.Add(sheet);
                json = JObject.Parse(new SpreadToJson().WriteToJson(spread).ToString());
            }

            JToken written = json["sheets"]["S"];
            JToken cell = written["data"]["dataTable"]["0"]["0"];
            JObject cellStyle = (JObject)cell["style"];
            // Only the prefix is checked because the rest is the font family, which depends on the
            // system's generic sans-serif. The font is then removed so the remaining style can be
            // compared exactly.
            Assert.StartsWith("italic bold 10pt ", (string)cellStyle["font"]);
            cellStyle.Remove("font");
            // Underline gives textDecoration 1 and Right alignment gives hAlign 2. Only the bottom
            // border was set, so only borderBottom appears. The text cell type adds the '@'
            // formatter together with wordWrap.
            Assert.Equal(Layouts.Json("{ 'textDecoration': 1, 'foreColor': 'rgb(255, 0, 0)', 'hAlign': 2, 'backColor': 'rgb(0, 128, 0)', 'borderBottom': { 'style': 1, 'color': 'rgb(0, 0, 255)' }, 'locked': true, 'formatter': '@', 'wordWrap': 'true' }"), Layouts.Json(cellStyle));
            Assert.Equal("a", (string)cell["value"]);
            Assert.Equal(Layouts.Json("[{ 'rowIndex': 1, 'colIndex': 2, 'text': 'n', 'zIndex': 1003 }]"), Layouts.Json(written["comments"]));
            Assert.Equal(Layouts.Json("[{ 'row': 0, 'rowCount': 1, 'col': 1, 'colCount': 2 }]"), Layouts.Json(written["spans"]));
            // Rows of default size are written as null. Only the explicitly sized row carries a
            // size.
            Assert.Equal(Layouts.Json("[{ 'size': 30.0 }, null]"), Layouts.Json(written["rows"]));
            Assert.Equal(Layouts.Json("[{ 'size': 100.0 }, null, null]"), Layouts.Json(written["columns"]));
        }

        /// <summary>
        /// Each format string is stored in the named style F, saved, and read back. The string must
        /// map to the listed cell type and return unchanged. "[Blue]0.0" falls back to the general
        /// type yet still keeps its exact text.
        /// </summary>
        [Theory]
        [InlineData("#,##0.0", typeof(NumberCellType))]
        [InlineData("$#,##0.00;[Red]$-#,##0.00", typeof(CurrencyCellType))]
        [InlineData("[$¥-804]#,##0.0", typeof(CurrencyCellType))]
        [InlineData("_ [$¥-804]* #,##0.00_ ;_ [$¥-804]* -#,##0.00_ ;_ [$¥-804]* \"-\"_ ;_ @_ ", typeof(KDAccountCellType))]
        [InlineData("0.00%", typeof(PercentCellType))]
        [InlineData("yyyy-mm-dd", typeof(DateTimeCellType))]
        [InlineData("h:mm:ss", typeof(DateTimeCellType))]
        [InlineData("@", typeof(TextCellType))]
        [InlineData("General", typeof(GeneralCellType))]
        [InlineData("[Blue]0.0", typeof(GeneralCellType))]
        public void FormatComesBackAsItsCellTypeAndTheSameString(string formatter, System.Type cellType)
        {
            JObject layout = JObject.Parse(Layouts.Sheets("[{ 'name': 'F' }]", "S", "{ 'data': { 'dataTable': { '0': { '0': { 'value': 'a', 'style': 'F' } } } } }").Replace('\'', '"'));
            // The formatter is assigned through JObject, so the JSON writer escapes its quotes and
            // backslashes. Pasting the text directly into the layout would leave them unescaped,
            // for example the quoted "-" in the accounting format.
            layout["namedStyles"][0]["formatter"] = formatter;
            EKDReport report = Layouts.Save(layout.ToString());

            NamedStyleCollection namedStyles;
            Dictionary<string, bool> locked;
            JSONObject json = new SpreadToJson(report).EKDReport2Json(out namedStyles, out locked);

            // The cell type is checked on the named style returned by EKDReport2Json.
            Assert.IsType(cellType, namedStyles[0].CellType);
            Assert.Equal(formatter, (string)JObject.Parse(json.ToString())["namedStyles"][0]["formatter"]);
        }
    }
}
