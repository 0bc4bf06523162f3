// Stands in for the DevExpress control library (no registry serves it): an item of a layout control: a
// rectangle of the layout, with optional text.
using System.ComponentModel;
using System.Drawing;
namespace DevExpress.XtraLayout
{
    public class BaseLayoutItem : Component, ISupportInitialize
    {
        public string Name { get; set; }

        public Point Location { get; set; }

        public Size Size { get; set; }

        public int Width
        {
            get { return Size.Width; }
            set { Size = new Size(value, Size.Height); }
        }

        public int Height
        {
            get { return Size.Height; }
            set { Size = new Size(Size.Width, value); }
        }

        public Utils.Padding Padding { get; set; }

        public Size TextSize { get; set; }

        public bool TextVisible { get; set; } = true;

        public bool AllowHotTrack { get; set; } = true;

        public Rectangle Bounds
        {
            get { return new Rectangle(Location, Size); }
        }

        public void BeginInit()
        {
        }

        public virtual void EndInit()
        {
        }
    }
}
