using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls.WindowlessFramework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// The arrow of a collapsable element: anchored to a corner of its parent, it shows whether the
    /// element is collapsed and, while active, toggles that state; each change raises CollapsedChanged.
    /// </summary>
    public class CollapseArrow : UIElement, IDisposable
    {
        private bool m_Collapsed;

        public CollapseArrow(AnchorStyles horizontalAnchor, AnchorStyles verticalAnchor)
        {
            HorizontalAnchor = horizontalAnchor;
            VerticalAnchor = verticalAnchor;
        }

        public event EventHandler CollapsedChanged;

        public AnchorStyles HorizontalAnchor { get; }

        public AnchorStyles VerticalAnchor { get; }

        public string Name { get; set; }

        public Control Parent { get; set; }

        public bool Active { get; set; }

        public Point Location { get; set; }

        public Size Size { get; private set; }

        public int Left => Location.X;

        public int Top => Location.Y;

        public Rectangle Bounds => new Rectangle(Location, Size);

        public bool Collapsed
        {
            get => m_Collapsed;
            set
            {
                if (m_Collapsed == value)
                {
                    return;
                }
                m_Collapsed = value;
                CollapsedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sizes the arrow to a square of the given side (a line height).
        /// </summary>
        public void Initialize(int arrowSize)
        {
            Size = new Size(arrowSize, arrowSize);
        }

        public void Dispose()
        {
            CollapsedChanged = null;
        }
    }
}
