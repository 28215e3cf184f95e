/*
 * Tests that save layout JSON into an EKDReport with JsonToSpread.Json2Spread and read it back,
 * either as a spread from TurnToSpread, as the zipped style set in FRptStyle, or as JSON from
 * SpreadToJson. Most tests build a layout with the Layouts helpers and compare results as compact
 * JSON text, so key order and number form (17 against 17.0) count in the comparisons.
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
using Newtonsoft.Json.Linq;
using Xunit;

namespace KDSSpreadEntity.Tests
{
    /// <summary>
    /// The rules that saving and opening rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// The layout text 'a\\nb' holds a JSON escape, so the saved value has a bare LF, and the
        /// spread is expected to return it as CR LF; '-3.5' parses whole as a number and becomes
        /// -3.5m, while '12abc' stays text.
        /// </summary>
        [Fact]
        public void PlainNumbersBecomeDecimalsAndOtherTextKeepsCrLfLineBreaks()
        {
            EKDReport report = Layouts.Save(Layouts.Sheets("[]", "S", "{ 'data': { 'dataTable': { '0': { '0': { 'value': '-3.5' }, '1': { 'value': '12abc' }, '2': { 'value': 'a\\nb' } } } } }"));

            using (FpSpread spread = report.TurnToSpread())
            {
                SheetView sheet = spread.Sheets[0];
                Assert.Equal(new object[] { -3.5m, "12abc", "a\r\nb" }, new[] { sheet.Cells[0, 0].Value, sheet.Cells[0, 1].Value, sheet.Cells[0, 2].Value });
            }
        }

        [Fact]
        public void CellsSharingAStyleNameMergeIntoRectanglesPerSheet()
        {
            // Sheet A uses K at (0,0), (0,1) and (1,0), and sheet B at (2,3); the keys of the
            // expected style set are sheet indexes.
            EKDReport report = Layouts.Save(Layouts.Sheets("[{ 'name': 'K' }]",
                "A", "{ 'data': { 'dataTable': { '0': { '0': { 'style': 'K' }, '1': { 'style': 'K' } }, '1': { '0': { 'style': 'K' } } } } }",
                "B", "{ 'data': { 'dataTable': { '2': { '3': { 'style': 'K' } } } } }"));

            JArray styleSet = Layouts.StyleSet(report);
            // Column 0 rows 0 to 1 form one rectangle and (0,1) stands alone, so cells merge down
            // a column here.
            Assert.Equal(Layouts.Json(@"{ '0': [ { 'StartRow': 0, 'StartColumn': 0, 'EndRow': 1, 'EndColumn': 0 }, { 'StartRow': 0, 'StartColumn': 1, 'EndRow': 0, 'EndColumn': 1 } ],
                '1': [ { 'StartRow': 2, 'StartColumn': 3, 'EndRow': 2, 'EndColumn': 3 } ] }"), Layouts.Json(styleSet[1]["K"]));
            // Rows left empty on opening are filtered out, so only the three styled cells are
            // compared.
            Assert.Equal(Layouts.Json("{ '0': { '0': { 'style': 'K' }, '1': { 'style': 'K' } }, '1': { '0': { 'style': 'K' } } }"),
                Layouts.Json(new JObject(((JObject)Layouts.Open(report)["sheets"]["A"]["data"]["dataTable"]).Properties().Where(p => p.Value.HasValues))));
        }

        [Fact]
        public void WithoutNamedStyleCellsTheStyleSetIsKeptAndInlineStylesAreNotSaved()
        {
            EKDReport report = new EKDReport();
            byte[] earlier = { 1, 2, 3 };
            report.FRptStyle = earlier;

            // The only styled cell carries an inline style object rather than a named style's
            // name, and null is passed for the named style collection.
            JsonToSpread.Json2Spread(report, JSONObject.Parse(Layouts.Sheets("[{ 'name': 'Unused' }]", "S",
                "{ 'data': { 'dataTable': { '0': { '0': { 'value': 1, 'style': { 'backColor': 'rgb(1, 2, 3)' } } } } } }").Replace('\'', '"')), null);

            // FRptStyle must remain the very same array, because no cell uses a named style.
            Assert.Same(earlier, report.FRptStyle);
            using (FpSpread spread = report.TurnToSpread())
            {
                // The inline backColor is not saved into the spread.
                Assert.Null(spread.Sheets[0].GetStyleInfo(0, 0));
            }
        }

        [Fact]
        public void OnlyATrailingLastEmptySheetIsDropped()
        {
            const string empty = "{ 'data': { 'dataTable': {} } }";
            // The name LastEmptySheet is used for both the first and the third sheet, and all
            // three sheets are empty.
            EKDReport report = Layouts.Save(Layouts.Sheets("[]", "LastEmptySheet", empty, "A", empty, "LastEmptySheet", empty));

            JObject json = Layouts.Open(report);

            // The leading LastEmptySheet and sheet A both stay, and sheetCount agrees with the two
            // names.
            Assert.Equal(new[] { "LastEmptySheet", "A" }, ((JObject)json["sheets"]).Properties().Select(p => p.Name));
            Assert.Equal(2, (int)json["sheetCount"]);
        }

        [Fact]
        public void LockedMarksOnlyTheSheetsUsingALockedNamedStyle()
        {
            StyleInfo lockedStyle = new StyleInfo();
            lockedStyle.Locked = true;
            NamedStyleCollection handedIn = new NamedStyleCollection();
            // The handed-in collection reaches Json2Spread through Layouts.Save; Lock is locked
            // and Free is not.
            handedIn.Add(new NamedStyle("Lock", "", lockedStyle));
            handedIn.Add(new NamedStyle("Free", "", new StyleInfo()));
            EKDReport report = Layouts.Save(Layouts.Sheets("[]",
                "A", "{ 'data': { 'dataTable': { '1': { '1': { 'value': 'a', 'style': 'Lock' } } } } }",
                "B", "{ 'data': { 'dataTable': { '0': { '0': { 'value': 'b', 'style': 'Free' } } } } }",
                "C", "{ 'data': { 'dataTable': { '0': { '0': { 'value': 'c' } } } } }"), handedIn);

            NamedStyleCollection namedStyles;
            Dictionary<string, bool> locked;
            JSONObject json = new SpreadToJson(report).EKDReport2Json(out namedStyles, out locked);

            // Only A uses Lock; Assert.Single also shows that B, which uses Free, and C, which
            // uses no style, get no entry at all.
            Assert.Equal(new[] { "A" }, locked.Where(l => l.Value).Select(l => l.Key));
            Assert.Single(locked);
            // Lock gets 'locked': true and Free gets no key for it.
            Assert.Equal(Layouts.Json("[{ 'locked': true, 'name': 'Lock' }, { 'name': 'Free' }]"), Layouts.Json(JToken.Parse(json.ToString())["namedStyles"]));
        }

        [Fact]
        public void SizesAndSpansSentAsTextAreReadAndDefaultSizesComeBackAsNull()
        {
            JObject layout = JObject.Parse(Layouts.Sheets("[]", "S",
                "{ 'data': { 'dataTable': { '0': { '0': { 'value': 'x' } }, '3': { '3': { 'value': 'y' } } } }, 'columns': [ { 'size': 60 }, { 'size': 64 }, { 'size': 59 }, { 'size': 65 } ] }").Replace('\'', '"'));
            // Rows and spans are set as JSON strings holding arrays, not as arrays, to check that
            // text is read too.
            layout["sheets"]["S"]["rows"] = "[{\"size\":18},{\"size\":22},{\"size\":17},{\"size\":23}]";
            layout["sheets"]["S"]["spans"] = "[{\"row\":0,\"rowCount\":2,\"col\":0,\"colCount\":2}]";
            EKDReport report = Layouts.Save(layout.ToString());

            JToken sheet = Layouts.Open(report)["sheets"]["S"];

            // Rows 18 and 22, and columns 60 and 64 below, are expected back as null, while 17,
            // 23, 59 and 65 come back as doubles.
            Assert.Equal(Layouts.Json("[null, null, { 'size': 17.0 }, { 'size': 23.0 }]"), Layouts.Json(sheet["rows"]));
            Assert.Equal(Layouts.Json("[null, null, { 'size': 59.0 }, { 'size': 65.0 }]"), Layouts.Json(sheet["columns"]));
            Assert.Equal(Layouts.Json("[{ 'row': 0, 'rowCount': 2, 'col': 0, 'colCount': 2 }]"), Layouts.Json(sheet["spans"]));
        }

        /// <summary>
        /// With NegativeRed the format gets a second section starting with [Red]; without it, as in
        /// the '$' case, there is one section; a null symbol gives a format with no symbol at all.
        /// </summary>
        [Theory]
        [InlineData("$", 2, false, CurrencyNegativeFormat.MinusSymbolBefore, "$#,##0.00")]
        [InlineData("₩", 0, true, CurrencyNegativeFormat.ParenthesesSymbolBefore, "[$₩-412]#,##0;[Red][$₩-412]#,##0")]
        [InlineData(null, 1, true, CurrencyNegativeFormat.MinusSymbolBefore, "#,##0.0;[Red]-#,##0.0")]
        public void CurrencyFormatPlacesTheSymbolInEachSection(string symbol, int decimals, bool negativeRed, CurrencyNegativeFormat negativeFormat, string expected)
        {
            CurrencyCellType currency = new CurrencyCellType();
            currency.CurrencySymbol = symbol;
            currency.DecimalPlaces = decimals;
            currency.NegativeRed = negativeRed;
            currency.NegativeFormat = negativeFormat;
            StyleInfo style = new StyleInfo();
            style.CellType = currency;

            Assert.Equal(expected, new SpreadToJson().GetFormatterJson(style));
        }

        [Fact]
        public void BorderStylesComeBackAndWhiteBlackAndGreyAreSentWithoutColour()
        {
            // Left is white and bottom has no colour; top is red and right is blue.
            EKDReport report = Layouts.Save(Layouts.Sheets(@"[{ 'name': 'B',
                'borderLeft': { 'style': 1, 'color': 'rgb(255, 255, 255)' }, 'borderTop': { 'style': 5, 'color': 'rgb(255, 0, 0)' },
                'borderRight': { 'style': 6, 'color': 'rgb(0, 0, 255)' }, 'borderBottom': { 'style': 1 } }]",
                "S", "{ 'data': { 'dataTable': { '0': { '0': { 'style': 'B' } } } } }"));

            // Left comes back with only its style, like bottom, while red and blue keep their
            // colours; key order matters because compact text is compared.
            Assert.Equal(Layouts.Json(@"[{ 'borderBottom': { 'style': 1 }, 'borderTop': { 'style': 5, 'color': 'rgb(255, 0, 0)' },
                'borderRight': { 'style': 6, 'color': 'rgb(0, 0, 255)' }, 'borderLeft': { 'style': 1 }, 'name': 'B' }]"), Layouts.Json(Layouts.Open(report)["namedStyles"]));
            // A grey side of rgb(100, 100, 100) is likewise sent with its style only.
            Assert.Equal(Layouts.Json("{ 'style': 1 }"), Layouts.Json(new SpreadToJson().GetBorderJson(new ComplexBorderSide(Color.FromArgb(100, 100, 100), 1, DashStyle.Solid)).ToString()));
        }
    }
}
