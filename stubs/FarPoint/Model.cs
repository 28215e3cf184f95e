// Stand-in for the spreadsheet control library (FarPoint Spread for Windows Forms): written from
// this project's callers, with only the members they use. It is not the real library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// The models behind one sheet.
    /// </summary>
    public class SheetModels
    {
        public DefaultSheetDataModel Data { get; } = new DefaultSheetDataModel();

        public DefaultSheetStyleModel Style { get; } = new DefaultSheetStyleModel();
    }

    /// <summary>
    /// Holds the cells that have something set on them. There is no formula engine: a formula is
    /// kept as its text, whether AutoCalculation is on or off.
    /// </summary>
    public class DefaultSheetDataModel
    {
        internal readonly Dictionary<(int, int), Cell> Cells = new Dictionary<(int, int), Cell>();

        public bool AutoCalculation { get; set; } = true;
    }

    /// <summary>
    /// Holds the per-cell styles and the names of the named styles that cells use.
    /// </summary>
    public class DefaultSheetStyleModel
    {
        internal readonly Dictionary<(int, int), StyleInfo> Styles = new Dictionary<(int, int), StyleInfo>();
        internal readonly Dictionary<(int, int), string> StyleNames = new Dictionary<(int, int), string>();

        /// <summary>
        /// Removes the styles and style names of the cells in the given block.
        /// </summary>
        public void Clear(int row, int column, int rowCount, int columnCount)
        {
            Func<(int, int), bool> inside = k => k.Item1 >= row && k.Item1 < row + rowCount && k.Item2 >= column && k.Item2 < column + columnCount;
            foreach (var key in Styles.Keys.Where(inside).ToList())
            {
                Styles.Remove(key);
            }
            foreach (var key in StyleNames.Keys.Where(inside).ToList())
            {
                StyleNames.Remove(key);
            }
        }
    }

    /// <summary>
    /// Writes a workbook as XML and reads it back.
    /// </summary>
    public static class SpreadSerializer
    {
        /// <summary>
        /// Writes the workbook into the stream, indented when asked, and leaves the stream open.
        /// </summary>
        public static void SaveXml(FpSpread spread, Stream stream, bool indent)
        {
            XmlTextWriter writer = new XmlTextWriter(stream, new UTF8Encoding(false));
            writer.Formatting = indent ? Formatting.Indented : Formatting.None;
            writer.WriteStartDocument();
            writer.WriteStartElement("Spread");
            WriteNumber(writer, "ActiveSheetIndex", spread.ActiveSheetIndex);
            foreach (SheetView sheet in spread.Sheets)
            {
                writer.WriteStartElement("Sheet");
                writer.WriteAttributeString("Name", sheet.SheetName);
                WriteNumber(writer, "RowCount", sheet.RowCount);
                WriteNumber(writer, "ColumnCount", sheet.ColumnCount);
                WriteNumber(writer, "FrozenRowCount", sheet.FrozenRowCount);
                WriteNumber(writer, "FrozenColumnCount", sheet.FrozenColumnCount);
                WriteNumber(writer, "ActiveRowIndex", sheet.ActiveRowIndex);
                WriteNumber(writer, "ActiveColumnIndex", sheet.ActiveColumnIndex);
                foreach (var height in sheet.RowHeights.Where(h => h.Value != Row.DefaultHeight))
                {
                    writer.WriteStartElement("Row");
                    WriteNumber(writer, "Index", height.Key);
                    WriteNumber(writer, "Height", height.Value);
                    writer.WriteEndElement();
                }
                foreach (var width in sheet.ColumnWidths.Where(w => w.Value != Column.DefaultWidth))
                {
                    writer.WriteStartElement("Column");
                    WriteNumber(writer, "Index", width.Key);
                    WriteNumber(writer, "Width", width.Value);
                    writer.WriteEndElement();
                }
                var style = sheet.Models.Style;
                foreach (var key in sheet.Models.Data.Cells.Keys.Union(style.Styles.Keys).Union(style.StyleNames.Keys).OrderBy(k => k).ToList())
                {
                    WriteCell(writer, sheet, sheet.Cells[key.Item1, key.Item2]);
                }
                writer.WriteEndElement();
            }
            foreach (NamedStyle namedStyle in spread.NamedStyles)
            {
                writer.WriteStartElement("NamedStyle");
                writer.WriteAttributeString("Name", namedStyle.Name);
                namedStyle.Serialize(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }

        /// <summary>
        /// Reads a workbook written by SaveXml into the spread.
        /// </summary>
        public static void LoadXml(FpSpread spread, Stream stream)
        {
            XmlDocument document = new XmlDocument();
            document.PreserveWhitespace = true;
            // XmlTextReader leaves line breaks in text as they were written.
            document.Load(new XmlTextReader(stream));
            XmlElement root = document.DocumentElement;
            foreach (XmlElement sheetElement in root.GetElementsByTagName("Sheet"))
            {
                SheetView sheet = new SheetView(sheetElement.GetAttribute("Name"));
                sheet.RowCount = ReadNumber(sheetElement, "RowCount");
                sheet.ColumnCount = ReadNumber(sheetElement, "ColumnCount");
                sheet.FrozenRowCount = ReadNumber(sheetElement, "FrozenRowCount");
                sheet.FrozenColumnCount = ReadNumber(sheetElement, "FrozenColumnCount");
                sheet.ActiveRowIndex = ReadNumber(sheetElement, "ActiveRowIndex");
                sheet.ActiveColumnIndex = ReadNumber(sheetElement, "ActiveColumnIndex");
                foreach (XmlElement element in sheetElement.ChildNodes.OfType<XmlElement>())
                {
                    if (element.Name == "Row")
                    {
                        sheet.Rows[ReadNumber(element, "Index")].Height = float.Parse(element.GetAttribute("Height"), CultureInfo.InvariantCulture);
                    }
                    else if (element.Name == "Column")
                    {
                        sheet.Columns[ReadNumber(element, "Index")].Width = float.Parse(element.GetAttribute("Width"), CultureInfo.InvariantCulture);
                    }
                    else if (element.Name == "Cell")
                    {
                        ReadCell(sheet, element);
                    }
                }
                spread.Sheets.Add(sheet);
            }
            spread.ActiveSheetIndex = ReadNumber(root, "ActiveSheetIndex");
            foreach (XmlElement element in root.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "NamedStyle"))
            {
                StyleInfo style = new StyleInfo();
                style.Deserialize(element);
                spread.NamedStyles.Add(new NamedStyle(element.GetAttribute("Name"), "", style));
            }
        }

        private static void WriteCell(XmlTextWriter writer, SheetView sheet, Cell cell)
        {
            writer.WriteStartElement("Cell");
            WriteNumber(writer, "Row", cell.Row.Index);
            WriteNumber(writer, "Column", cell.Column.Index);
            WriteNumber(writer, "RowSpan", cell.RowSpan);
            WriteNumber(writer, "ColumnSpan", cell.ColumnSpan);
            if (cell.StyleName != null)
            {
                writer.WriteAttributeString("StyleName", cell.StyleName);
            }
            WriteObject(writer, "Value", cell.Value);
            if (cell.Formula != null)
            {
                writer.WriteElementString("Formula", cell.Formula);
            }
            WriteObject(writer, "Tag", cell.Tag);
            if (cell.Note != null)
            {
                writer.WriteElementString("Note", cell.Note);
            }
            StyleInfo style = sheet.GetStyleInfo(cell.Row.Index, cell.Column.Index);
            if (style != null)
            {
                writer.WriteStartElement("Style");
                style.Serialize(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private static void ReadCell(SheetView sheet, XmlElement element)
        {
            int row = ReadNumber(element, "Row");
            int column = ReadNumber(element, "Column");
            Cell cell = sheet.Cells[row, column];
            cell.RowSpan = ReadNumber(element, "RowSpan");
            cell.ColumnSpan = ReadNumber(element, "ColumnSpan");
            if (element.HasAttribute("StyleName"))
            {
                cell.StyleName = element.GetAttribute("StyleName");
            }
            foreach (XmlElement part in element.ChildNodes.OfType<XmlElement>())
            {
                switch (part.Name)
                {
                    case "Value":
                        cell.Value = ReadObject(part);
                        break;
                    case "Formula":
                        cell.Formula = part.InnerText;
                        break;
                    case "Tag":
                        cell.Tag = ReadObject(part);
                        break;
                    case "Note":
                        cell.Note = part.InnerText;
                        break;
                    case "Style":
                        StyleInfo style = new StyleInfo();
                        style.Deserialize(part);
                        sheet.SetStyleInfo(row, column, style);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes a value with its type, so that it is read back as the same type. A value that is
        /// no simple type is kept as its text.
        /// </summary>
        private static void WriteObject(XmlTextWriter writer, string name, object value)
        {
            if (value == null)
            {
                return;
            }
            writer.WriteStartElement(name);
            writer.WriteAttributeString("Type", (value is IConvertible ? value.GetType() : typeof(string)).FullName);
            writer.WriteString(Convert.ToString(value, CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        private static object ReadObject(XmlElement element)
        {
            return Convert.ChangeType(element.InnerText, Type.GetType(element.GetAttribute("Type"), true), CultureInfo.InvariantCulture);
        }

        private static void WriteNumber(XmlTextWriter writer, string name, float value)
        {
            writer.WriteAttributeString(name, value.ToString(CultureInfo.InvariantCulture));
        }

        private static int ReadNumber(XmlElement element, string name)
        {
            return int.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture);
        }
    }
}
