// Stand-in for the spreadsheet control library (FarPoint Spread for Windows Forms): written from
// this project's callers, with only the members they use. It is not the real library.
namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// The common base of every cell type. A cell type is stored with its type name and its
    /// settable properties, so a type derived outside this library is kept as well.
    /// </summary>
    public abstract class BaseCellType
    {
    }

    public class NumberCellType : BaseCellType
    {
        public int DecimalPlaces { get; set; }

        public bool ShowSeparator { get; set; }

        public bool NegativeRed { get; set; }

        /// <summary>
        /// The separator shown when ShowSeparator is on.
        /// </summary>
        public string Separator { get; set; } = ",";
    }

    public enum CurrencyNegativeFormat
    {
        MinusSymbolBefore,
        ParenthesesSymbolBefore
    }

    public class CurrencyCellType : BaseCellType
    {
        public int DecimalPlaces { get; set; }

        public bool ShowSeparator { get; set; }

        public bool NegativeRed { get; set; }

        public bool ShowCurrencySymbol { get; set; }

        public string CurrencySymbol { get; set; }

        public CurrencyNegativeFormat NegativeFormat { get; set; }
    }

    public class PercentCellType : BaseCellType
    {
        public int DecimalPlaces { get; set; }

        public string Separator { get; set; }
    }

    public class DateTimeCellType : BaseCellType
    {
        public string UserDefinedFormat { get; set; }
    }

    public class GeneralCellType : BaseCellType
    {
        /// <summary>
        /// A new general cell shows its value in the "General" format.
        /// </summary>
        public string FormatString { get; set; } = "General";
    }

    public class TextCellType : BaseCellType
    {
        public bool Multiline { get; set; }
    }
}
