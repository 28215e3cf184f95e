// Stand-in for the spreadsheet control library (FarPoint Spread for Windows Forms): written from
// this project's callers, with only the members they use. It is not the real library.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win
{
    /// <summary>
    /// One side of a cell border: its colour, width, dash style and compound lines.
    /// </summary>
    public class ComplexBorderSide
    {
        /// <summary>
        /// A side that is not drawn, which is what a side given as null reads back as.
        /// </summary>
        internal ComplexBorderSide()
        {
            CompoundArray = new float[0];
        }

        public ComplexBorderSide(Color color, int width, DashStyle dashStyle)
            : this(color, width, dashStyle, null, null)
        {
        }

        /// <summary>
        /// The stand-in draws nothing, so a custom dash pattern is taken but not kept.
        /// </summary>
        public ComplexBorderSide(Color color, int width, DashStyle dashStyle, float[] dashPattern, float[] compoundArray)
        {
            Color = color;
            Width = width;
            DashStyle = dashStyle;
            CompoundArray = compoundArray ?? new float[0];
            Draw = true;
        }

        public Color Color { get; }

        public int Width { get; }

        public DashStyle DashStyle { get; }

        public float[] CompoundArray { get; }

        public bool Draw { get; }
    }

    /// <summary>
    /// The four sides of a cell border.
    /// </summary>
    public class ComplexBorder
    {
        public ComplexBorder(ComplexBorderSide left, ComplexBorderSide top, ComplexBorderSide right, ComplexBorderSide bottom)
        {
            Left = left ?? new ComplexBorderSide();
            Top = top ?? new ComplexBorderSide();
            Right = right ?? new ComplexBorderSide();
            Bottom = bottom ?? new ComplexBorderSide();
        }

        public ComplexBorderSide Left { get; }

        public ComplexBorderSide Top { get; }

        public ComplexBorderSide Right { get; }

        public ComplexBorderSide Bottom { get; }
    }
}
