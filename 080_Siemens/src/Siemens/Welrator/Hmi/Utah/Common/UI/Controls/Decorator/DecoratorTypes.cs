/*
 * Declares the value types and enums that describe a control decoration: its margin on each side,
 * a rectangle to paint with its color and kind, and the type and style that an IDecorator carries.
 */
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator
{
    public struct DecoratorDimension
    {
        public int Top;
        public int Bottom;
        public int Left;
        public int Right;
    }

    public struct DecoratorPaintDescription
    {
        public Color BackColor;
        public Rectangle Rectangle;
        public DecoratorType Type;
    }

    public enum DecoratorStyle
    {
        Auto = 0,
        Default = 1,
        ItemSeparator = 2,
        Custom = 3,
        /// <summary>
        /// Error, Line and Sunken take the next implicit values, 4, 5 and 6.
        /// </summary>
        Error,
        Line,
        Sunken
    }

    public enum DecoratorType
    {
        None = 0,
        Inside = 1,
        Outside = 2,
        Attention,
        Group,
        Line
    }

    public interface IDecorator
    {
        bool Visible { get; }

        bool Enabled { get; }

        DecoratorType DecorationType { get; set; }

        DecoratorStyle DecorationStyle { get; set; }

        int DecorationSpacing { get; set; }
    }
}
