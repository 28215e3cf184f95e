// Stand-in for the spreadsheet control library (FarPoint Spread for Windows Forms): written from
// this project's callers, with only the members they use. It is not the real library.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Xml;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    public enum CellHorizontalAlignment
    {
        General,
        Left,
        Center,
        Right
    }

    public enum CellVerticalAlignment
    {
        General,
        Top,
        Center,
        Bottom
    }

    /// <summary>
    /// The look of a cell. A setting that was never set keeps its empty value (Color.Empty,
    /// General, null, false) and is not written by Serialize.
    /// </summary>
    public class StyleInfo
    {
        public StyleInfo()
        {
        }

        protected StyleInfo(StyleInfo style)
        {
            ForeColor = style.ForeColor;
            BackColor = style.BackColor;
            HorizontalAlignment = style.HorizontalAlignment;
            VerticalAlignment = style.VerticalAlignment;
            Font = style.Font;
            Border = style.Border;
            CellType = style.CellType;
            Locked = style.Locked;
        }

        public Color ForeColor { get; set; }

        public Color BackColor { get; set; }

        public CellHorizontalAlignment HorizontalAlignment { get; set; }

        public CellVerticalAlignment VerticalAlignment { get; set; }

        public Font Font { get; set; }

        public ComplexBorder Border { get; set; }

        public BaseCellType CellType { get; set; }

        public bool Locked { get; set; }

        /// <summary>
        /// What formats the cell's text: its cell type, or null when none is set.
        /// </summary>
        public object Formatter
        {
            // In this stub the formatter is the cell type itself; in Spread, StyleInfo.Formatter
            // is a settable property of its own.
            get { return CellType; }
        }

        /// <summary>
        /// Writes every setting that is set as a child element of the writer's open element.
        /// </summary>
        public void Serialize(XmlTextWriter writer)
        {
            if (!ForeColor.IsEmpty)
            {
                writer.WriteElementString("ForeColor", ForeColor.ToArgb().ToString(CultureInfo.InvariantCulture));
            }
            if (!BackColor.IsEmpty)
            {
                writer.WriteElementString("BackColor", BackColor.ToArgb().ToString(CultureInfo.InvariantCulture));
            }
            if (HorizontalAlignment != CellHorizontalAlignment.General)
            {
                writer.WriteElementString("HorizontalAlignment", HorizontalAlignment.ToString());
            }
            if (VerticalAlignment != CellVerticalAlignment.General)
            {
                writer.WriteElementString("VerticalAlignment", VerticalAlignment.ToString());
            }
            if (Font != null)
            {
                writer.WriteStartElement("Font");
                writer.WriteAttributeString("Name", Font.Name);
                writer.WriteAttributeString("Size", Font.Size.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Style", Font.Style.ToString());
                writer.WriteEndElement();
            }
            if (Border != null)
            {
                writer.WriteStartElement("Border");
                WriteBorderSide(writer, "Left", Border.Left);
                WriteBorderSide(writer, "Top", Border.Top);
                WriteBorderSide(writer, "Right", Border.Right);
                WriteBorderSide(writer, "Bottom", Border.Bottom);
                writer.WriteEndElement();
            }
            if (CellType != null)
            {
                Type type = CellType.GetType();
                writer.WriteStartElement("CellType");
                writer.WriteAttributeString("Type", type.FullName + ", " + type.Assembly.GetName().Name);
                foreach (var property in type.GetProperties().Where(p => p.CanRead && p.CanWrite))
                {
                    object value = property.GetValue(CellType);
                    if (value != null)
                    {
                        writer.WriteElementString(property.Name, Convert.ToString(value, CultureInfo.InvariantCulture));
                    }
                }
                writer.WriteEndElement();
            }
            if (Locked)
            {
                writer.WriteElementString("Locked", "true");
            }
        }

        /// <summary>
        /// Reads back the settings that Serialize wrote as children of the given element.
        /// </summary>
        public void Deserialize(XmlNode node)
        {
            foreach (XmlElement element in node.ChildNodes.OfType<XmlElement>())
            {
                switch (element.Name)
                {
                    case "ForeColor":
                        ForeColor = Color.FromArgb(int.Parse(element.InnerText, CultureInfo.InvariantCulture));
                        break;
                    case "BackColor":
                        BackColor = Color.FromArgb(int.Parse(element.InnerText, CultureInfo.InvariantCulture));
                        break;
                    case "HorizontalAlignment":
                        HorizontalAlignment = (CellHorizontalAlignment)Enum.Parse(typeof(CellHorizontalAlignment), element.InnerText);
                        break;
                    case "VerticalAlignment":
                        VerticalAlignment = (CellVerticalAlignment)Enum.Parse(typeof(CellVerticalAlignment), element.InnerText);
                        break;
                    case "Font":
                        Font = new Font(element.GetAttribute("Name"),
                            float.Parse(element.GetAttribute("Size"), CultureInfo.InvariantCulture),
                            (FontStyle)Enum.Parse(typeof(FontStyle), element.GetAttribute("Style")));
                        break;
                    case "Border":
                        Border = new ComplexBorder(ReadBorderSide(element, "Left"), ReadBorderSide(element, "Top"),
                            ReadBorderSide(element, "Right"), ReadBorderSide(element, "Bottom"));
                        break;
                    case "CellType":
                        Type type = Type.GetType(element.GetAttribute("Type"), true);
                        BaseCellType cellType = (BaseCellType)Activator.CreateInstance(type);
                        foreach (XmlElement setting in element.ChildNodes.OfType<XmlElement>())
                        {
                            var property = type.GetProperty(setting.Name);
                            object value = property.PropertyType.IsEnum
                                ? Enum.Parse(property.PropertyType, setting.InnerText)
                                : Convert.ChangeType(setting.InnerText, property.PropertyType, CultureInfo.InvariantCulture);
                            property.SetValue(cellType, value);
                        }
                        CellType = cellType;
                        break;
                    case "Locked":
                        Locked = true;
                        break;
                }
            }
        }

        private static void WriteBorderSide(XmlTextWriter writer, string name, ComplexBorderSide side)
        {
            if (!side.Draw)
            {
                return;
            }
            writer.WriteStartElement(name);
            writer.WriteAttributeString("Color", side.Color.ToArgb().ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Width", side.Width.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("DashStyle", side.DashStyle.ToString());
            writer.WriteAttributeString("CompoundArray", string.Join(" ", side.CompoundArray.Select(f => f.ToString("R", CultureInfo.InvariantCulture))));
            writer.WriteEndElement();
        }

        private static ComplexBorderSide ReadBorderSide(XmlElement border, string name)
        {
            XmlElement side = border[name];
            if (side == null)
            {
                return null;
            }
            string compound = side.GetAttribute("CompoundArray");
            return new ComplexBorderSide(Color.FromArgb(int.Parse(side.GetAttribute("Color"), CultureInfo.InvariantCulture)),
                int.Parse(side.GetAttribute("Width"), CultureInfo.InvariantCulture),
                (DashStyle)Enum.Parse(typeof(DashStyle), side.GetAttribute("DashStyle")),
                null,
                compound.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(f => float.Parse(f, CultureInfo.InvariantCulture)).ToArray());
        }
    }

    /// <summary>
    /// A style kept under a name; cells use it through their StyleName. The stand-in keeps no
    /// style inheritance, so the parent name is taken but not kept.
    /// </summary>
    public class NamedStyle : StyleInfo
    {
        public NamedStyle(string name, string parent, StyleInfo style)
            : base(style)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
