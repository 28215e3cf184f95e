using System.Text;
using FarPoint.Win.Spread;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDSReportEntity.Entity;
using Kingdee.BOS.KDSSpreadEntity.Util;
using Kingdee.BOS.WinForm.KDS20Lib;
using Newtonsoft.Json.Linq;

namespace KDSSpreadEntity.Tests
{
    /// <summary>
    /// Layouts written with ' for ", saved with Json2Spread and opened again.
    /// </summary>
    internal static class Layouts
    {
        /// <summary>
        /// Two sheets: numbers, text, a number in a text style, formulas, a cross-sheet formula,
        /// a tag, a hyperlink, a comment, a span, sizes, frozen rows and columns, an active cell
        /// and named styles used by several cells.
        /// </summary>
        internal const string TwoSheets = @"{
 'activeSheetIndex': 1,
 'sheetPropertys': [
  { 'sheetName': 'Data', 'rowCount': 30, 'columnCount': 8, 'frozenRowCount': 1, 'frozenColCount': 2 },
  { 'sheetName': 'Sum', 'rowCount': 10, 'columnCount': 4 } ],
 'namedStyles': [
  { 'name': 'Txt', 'formatter': '@' },
  { 'name': 'Amt', 'formatter': '#,##0.00', 'backColor': 'rgb(255, 255, 0)' } ],
 'sheets': {
  'Data': { 'activeRow': 2, 'activeCol': 1,
   'data': { 'dataTable': {
    '0': { '0': { 'value': 'Region' }, '1': { 'value': '007', 'style': 'Txt' } },
    '1': { '0': { 'value': 12.5, 'style': 'Amt' }, '1': { 'value': 'x', 'style': 'Amt' } },
    '2': { '0': { 'value': 3, 'style': 'Amt' }, '1': { 'style': 'Amt' } },
    '3': { '0': { 'formula': 'SUM(A2:A3)' }, '1': { 'formula': 'Sum!A1' } },
    '4': { '0': { 'value': 'v', 'tag': 'T1' }, '1': { 'value': 'Sum!A', 'hyperlink': {} } },
    '5': { '0': { 'value': 'merged' } } } },
   'comments': [ { 'rowIndex': 0, 'colIndex': 0, 'text': 'note' } ],
   'spans': [ { 'row': 5, 'rowCount': 2, 'col': 0, 'colCount': 2 } ],
   'rows': [ null, { 'size': 40 } ],
   'columns': [ { 'size': 100 } ] },
  'Sum': { 'activeRow': 0, 'activeCol': 0,
   'data': { 'dataTable': { '0': { '0': { 'value': 7 }, '1': { 'value': 'abc', 'style': 'Txt' } } } } } } }";

        /// <summary>
        /// A layout of 10 by 5 sheets, given as pairs of a name and the sheet's object.
        /// </summary>
        internal static string Sheets(string namedStyles, params string[] nameAndSheet)
        {
            string properties = "", sheets = "";
            for (int i = 0; i < nameAndSheet.Length; i += 2)
            {
                string comma = i == 0 ? "" : ",";
                properties += comma + "{ 'sheetName': '" + nameAndSheet[i] + "', 'rowCount': 10, 'columnCount': 5 }";
                sheets += comma + "'" + nameAndSheet[i] + "': " + nameAndSheet[i + 1];
            }
            return "{ 'sheetPropertys': [" + properties + "], 'namedStyles': " + namedStyles + ", 'sheets': {" + sheets + "} }";
        }

        internal static EKDReport Save(string layout, NamedStyleCollection namedStyles = null)
        {
            EKDReport report = new EKDReport();
            JsonToSpread.Json2Spread(report, JSONObject.Parse(layout.Replace('\'', '"')), namedStyles);
            return report;
        }

        /// <summary>
        /// Compact JSON text of a token, or of text written with ' for ", for comparing.
        /// </summary>
        internal static string Json(object json)
        {
            JToken token = json as JToken ?? JToken.Parse(((string)json).Replace('\'', '"'));
            return token.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// The style set in FRptStyle: [ [[name, styleXml], ...], {styleName: {sheetIndex: [selection, ...]}} ].
        /// </summary>
        internal static JArray StyleSet(EKDReport report)
        {
            return JArray.Parse(Encoding.UTF8.GetString(new KDZipLib().UnZip(report.FRptStyle)));
        }

        internal static JObject Open(EKDReport report)
        {
            return JObject.Parse(new SpreadToJson().EKDReport2Json(report).ToString());
        }
    }
}
