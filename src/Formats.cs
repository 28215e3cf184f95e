using System.Collections.Generic;

namespace Kingdee.BOS.KDSSpreadEntity.Util
{
    /// <summary>
    /// The number formats that JsonToSpread.SetCellType turns into cell types. Every format that
    /// SpreadToJson writes for a cell type is listed here, so that it is read back as that type.
    /// Number and currency formats are listed without their decimals, currency formats also
    /// without "$" and the bracketed currency tags, and accounting formats with ".00" for any
    /// number of decimals.
    /// </summary>
    public static class Formats
    {
        public static readonly List<string> DateFormats = new List<string> { "yyyy/m/d", "yyyy-mm-dd", "yyyy/mm/dd", "m/d/yyyy", "yyyy-m-d" };

        public static readonly List<string> ChinaDateFormat = new List<string> { "yyyy\"年\"m\"月\"d\"日\"", "yyyy\"年\"m\"月\"", "m\"月\"d\"日\"" };

        public static readonly List<string> TimeFormats = new List<string> { "h:mm:ss", "h:mm", "hh:mm:ss", "h:mm AM/PM" };

        public static readonly List<string> ChinaTimeFormats = new List<string> { "h\"时\"mm\"分\"ss\"秒\"", "h\"时\"mm\"分\"" };

        public static readonly List<string> NumberFormats = new List<string> { "0", "#,##0", "0;[Red]0", "#,##0;[Red]#,##0" };

        public static readonly List<string> CurrencyFormats = new List<string> { "#,##0", "#,##0;[Red]#,##0", "#,##0;[Red]-#,##0" };

        /// <summary>
        /// By position: none, "$", "¥" ([¥-804]), "¥" ([¥-411]), "₩" ([₩-412]).
        /// </summary>
        public static readonly List<string> AccountingSymbol = new List<string> { "无", "$", "¥", "¥", "₩" };

        /// <summary>
        /// What SpreadToJson.GetAccountingFormat writes with no symbol, "无", "$", "¥" and "₩",
        /// without and with decimals.
        /// </summary>
        public static readonly List<string> AccountingFormats = new List<string>
        {
            "_ [$-804]* #,##0_ ;_ [$-804]* -#,##0_ ;_ [$-804]* \"-\"_ ;_ @_ ",
            "_ [$-804]* #,##0.00_ ;_ [$-804]* -#,##0.00_ ;_ [$-804]* \"-\"_ ;_ @_ ",
            "_ [$ -804]* #,##0_ ;_ [$ -804]* -#,##0_ ;_ [$ -804]* \"-\"_ ;_ @_ ",
            "_ [$ -804]* #,##0.00_ ;_ [$ -804]* -#,##0.00_ ;_ [$ -804]* \"-\"_ ;_ @_ ",
            " $* #,##0 ; $* -#,##0 ; $* \"-\" ; @ ",
            " $* #,##0.00 ; $* -#,##0.00 ; $* \"-\" ; @ ",
            "_ [$¥-804]* #,##0_ ;_ [$¥-804]* -#,##0_ ;_ [$¥-804]* \"-\"_ ;_ @_ ",
            "_ [$¥-804]* #,##0.00_ ;_ [$¥-804]* -#,##0.00_ ;_ [$¥-804]* \"-\"_ ;_ @_ ",
            "_ [$₩-412]* #,##0_ ;_ [$₩-412]* -#,##0_ ;_ [$₩-412]* \"-\"_ ;_ @_ ",
            "_ [$₩-412]* #,##0.00_ ;_ [$₩-412]* -#,##0.00_ ;_ [$₩-412]* \"-\"_ ;_ @_ "
        };

        public static readonly List<string> ScientificFormats = new List<string> { "0E+00" };

        public static readonly List<string> PercentageFormats = new List<string> { "0%", "#,##0%" };

        /// <summary>
        /// Formats kept as they are on a general cell; any format not matched above ends there too.
        /// </summary>
        public static readonly List<string> CustomFormats = new List<string>();
    }
}
