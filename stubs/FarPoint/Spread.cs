// Stand-in for the spreadsheet control library (FarPoint Spread for Windows Forms): written from
// this project's callers, with only the members they use. It is not the real library.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The workbook control: its sheets and named styles.
    /// </summary>
    public class FpSpread : Control
    {
        public SheetViewCollection Sheets { get; } = new SheetViewCollection();

        public NamedStyleCollection NamedStyles { get; } = new NamedStyleCollection();

        private int activeSheetIndex;

        /// <summary>
        /// Takes only the index of a sheet the spread holds; any other index is ignored.
        /// </summary>
        public int ActiveSheetIndex
        {
            get { return activeSheetIndex; }
            set
            {
                if (value >= 0 && value < Sheets.Count)
                {
                    activeSheetIndex = value;
                }
            }
        }
    }

    public class SheetViewCollection : Collection<SheetView>
    {
        /// <summary>
        /// The sheet with this name, or null when there is none.
        /// </summary>
        public SheetView this[string sheetName]
        {
            get { return this.FirstOrDefault(s => s.SheetName == sheetName); }
        }
    }

    public class NamedStyleCollection : Collection<NamedStyle>
    {
    }

    /// <summary>
    /// Gives the item at an index, made on demand.
    /// </summary>
    public class IndexedItems<T>
    {
        private readonly Func<int, T> _item;

        internal IndexedItems(Func<int, T> item)
        {
            _item = item;
        }

        public T this[int index]
        {
            get { return _item(index); }
        }
    }

    /// <summary>
    /// One sheet. Cell data lives in Models.Data and cell styles and style names in Models.Style.
    /// </summary>
    public class SheetView
    {
        internal readonly Dictionary<int, float> RowHeights = new Dictionary<int, float>();
        internal readonly Dictionary<int, float> ColumnWidths = new Dictionary<int, float>();

        public SheetView(string name)
        {
            SheetName = name;
            Rows = new IndexedItems<Row>(i => new Row(this, i));
            Columns = new IndexedItems<Column>(i => new Column(this, i));
            Cells = new SheetCells(this);
        }

        public string SheetName { get; set; }

        public int RowCount { get; set; }

        public int ColumnCount { get; set; }

        public int FrozenRowCount { get; set; }

        public int FrozenColumnCount { get; set; }

        public int ActiveRowIndex { get; set; }

        public int ActiveColumnIndex { get; set; }

        public SheetModels Models { get; } = new SheetModels();

        public IndexedItems<Row> Rows { get; }

        public IndexedItems<Column> Columns { get; }

        public SheetCells Cells { get; }

        /// <summary>
        /// One past the last row that holds a value, formula, tag or note; 0 on an empty sheet.
        /// </summary>
        public int NonEmptyRowCount
        {
            get { return Models.Data.Cells.Values.Where(c => c.HasContent).Select(c => c.Row.Index + 1).DefaultIfEmpty(0).Max(); }
        }

        /// <summary>
        /// One past the last column that holds a value, formula, tag or note; 0 on an empty sheet.
        /// </summary>
        public int NonEmptyColumnCount
        {
            get { return Models.Data.Cells.Values.Where(c => c.HasContent).Select(c => c.Column.Index + 1).DefaultIfEmpty(0).Max(); }
        }

        public void SetValue(int row, int column, object value)
        {
            Cells[row, column].Value = value;
        }

        public void SetFormula(int row, int column, string formula)
        {
            Cells[row, column].Formula = formula;
        }

        public void SetTag(int row, int column, object tag)
        {
            Cells[row, column].Tag = tag;
        }

        public void SetStyleInfo(int row, int column, StyleInfo style)
        {
            Models.Style.Styles[(row, column)] = style;
        }

        /// <summary>
        /// The style set on the cell, or null when it has none.
        /// </summary>
        public StyleInfo GetStyleInfo(int row, int column)
        {
            StyleInfo style;
            return Models.Style.Styles.TryGetValue((row, column), out style) ? style : null;
        }
    }

    /// <summary>
    /// The cells of a sheet by row and column; a cell that holds nothing is made on demand.
    /// </summary>
    public class SheetCells
    {
        private readonly SheetView _sheet;

        internal SheetCells(SheetView sheet)
        {
            _sheet = sheet;
        }

        public Cell this[int row, int column]
        {
            get { return _sheet.Models.Data.Cells.TryGetValue((row, column), out Cell cell) ? cell : new Cell(_sheet, row, column); }
        }
    }

    /// <summary>
    /// One cell of a sheet. It is kept by the sheet's data model once anything is set on it.
    /// </summary>
    public class Cell
    {
        private readonly SheetView _sheet;
        private object _value;
        private string _formula;
        private object _tag;
        private string _note;
        private int _rowSpan = 1;
        private int _columnSpan = 1;

        internal Cell(SheetView sheet, int row, int column)
        {
            _sheet = sheet;
            Row = sheet.Rows[row];
            Column = sheet.Columns[column];
        }

        public Row Row { get; }

        public Column Column { get; }

        public object Value
        {
            get { return _value; }
            set { _value = value; Keep(); }
        }

        public string Formula
        {
            get { return _formula; }
            set { _formula = value; Keep(); }
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; Keep(); }
        }

        public string Note
        {
            get { return _note; }
            set { _note = value; Keep(); }
        }

        public int RowSpan
        {
            get { return _rowSpan; }
            set { _rowSpan = value; Keep(); }
        }

        public int ColumnSpan
        {
            get { return _columnSpan; }
            set { _columnSpan = value; Keep(); }
        }

        /// <summary>
        /// The name of the named style the cell uses, kept in the sheet's style model.
        /// </summary>
        public string StyleName
        {
            get
            {
                string name;
                return _sheet.Models.Style.StyleNames.TryGetValue((Row.Index, Column.Index), out name) ? name : null;
            }
            set { _sheet.Models.Style.StyleNames[(Row.Index, Column.Index)] = value; }
        }

        internal bool HasContent
        {
            get { return _value != null || _formula != null || _tag != null || _note != null; }
        }

        private void Keep()
        {
            _sheet.Models.Data.Cells[(Row.Index, Column.Index)] = this;
        }
    }

    public class Row
    {
        internal const float DefaultHeight = 20;
        private readonly SheetView _sheet;

        internal Row(SheetView sheet, int index)
        {
            _sheet = sheet;
            Index = index;
        }

        public int Index { get; }

        public float Height
        {
            get { return _sheet.RowHeights.TryGetValue(Index, out float height) ? height : DefaultHeight; }
            set { _sheet.RowHeights[Index] = value; }
        }
    }

    public class Column
    {
        internal const float DefaultWidth = 62;
        private readonly SheetView _sheet;

        internal Column(SheetView sheet, int index)
        {
            _sheet = sheet;
            Index = index;
        }

        public int Index { get; }

        public float Width
        {
            get { return _sheet.ColumnWidths.TryGetValue(Index, out float width) ? width : DefaultWidth; }
            set { _sheet.ColumnWidths[Index] = value; }
        }
    }
}
