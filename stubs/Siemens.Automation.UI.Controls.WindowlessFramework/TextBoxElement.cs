// Stand-in for the host framework: Siemens.Automation.UI.Controls.WindowlessFramework class TextBoxElement, a windowless
// text element: it keeps its text, font, selection and bounds itself and, while it is activated, shows them in a WinForms
// text box (its associated control) whose keys, mouse and text changes it passes to its On... methods.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.WindowlessFramework
{
    public class TextBoxElement : UIElement, IDisposable
    {
        private string m_Text = string.Empty;
        private Font m_Font;
        private Rectangle m_Bounds;
        private bool m_Multiline;
        private int m_SelectionStart;
        private int m_SelectionLength;

        public event EventHandler SizeChanged;

        public event EventHandler GotFocus;

        public event EventHandler LostFocus;

        public event CancelEventHandler Validating;

        /// <summary>The text box that shows the element while it is activated (null otherwise).</summary>
        public Control AssociatedControl { get; private set; }

        public bool IsDisposed { get; private set; }

        public virtual string Text
        {
            get { return AssociatedControl != null ? AssociatedControl.Text : m_Text; }
            set
            {
                string text = value ?? string.Empty;
                if (text == Text)
                {
                    return;
                }
                m_Text = text;
                if (AssociatedControl != null)
                {
                    AssociatedControl.Text = text;
                }
                else
                {
                    OnTextChanged(EventArgs.Empty);
                }
            }
        }

        public Font Font
        {
            get { return m_Font; }
            set
            {
                if (Equals(m_Font, value))
                {
                    return;
                }
                m_Font = value;
                if (AssociatedControl != null && value != null)
                {
                    AssociatedControl.Font = value;
                }
                OnFontChanged(EventArgs.Empty);
            }
        }

        public bool Multiline
        {
            get { return m_Multiline; }
            set
            {
                m_Multiline = value;
                if (AssociatedControl is TextBox textBox)
                {
                    textBox.Multiline = value;
                }
            }
        }

        public int SelectionStart
        {
            get { return AssociatedControl is TextBox textBox ? textBox.SelectionStart : m_SelectionStart; }
            set
            {
                m_SelectionStart = value;
                if (AssociatedControl is TextBox textBox)
                {
                    textBox.SelectionStart = value;
                }
            }
        }

        public int SelectionLength
        {
            get { return AssociatedControl is TextBox textBox ? textBox.SelectionLength : m_SelectionLength; }
            set
            {
                m_SelectionLength = value;
                if (AssociatedControl is TextBox textBox)
                {
                    textBox.SelectionLength = value;
                }
            }
        }

        public Rectangle Bounds
        {
            get { return m_Bounds; }
            set
            {
                bool sizeChanged = m_Bounds.Size != value.Size;
                m_Bounds = value;
                if (AssociatedControl != null)
                {
                    AssociatedControl.Bounds = value;
                }
                if (sizeChanged)
                {
                    SizeChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public Size Size
        {
            get { return m_Bounds.Size; }
            set { Bounds = new Rectangle(m_Bounds.Location, value); }
        }

        public int Width
        {
            get { return m_Bounds.Width; }
            set { Bounds = new Rectangle(m_Bounds.X, m_Bounds.Y, value, m_Bounds.Height); }
        }

        public int Height
        {
            get { return m_Bounds.Height; }
            set { Bounds = new Rectangle(m_Bounds.X, m_Bounds.Y, m_Bounds.Width, value); }
        }

        public int Top
        {
            get { return m_Bounds.Y; }
            set { Bounds = new Rectangle(m_Bounds.X, value, m_Bounds.Width, m_Bounds.Height); }
        }

        /// <summary>Shows the element in a text box (if it is not shown already) and gives that the focus.</summary>
        public bool Focus()
        {
            Activate();
            return AssociatedControl.Focus();
        }

        /// <summary>Shows the element in a text box of its own.</summary>
        public void Activate()
        {
            if (AssociatedControl != null)
            {
                return;
            }
            AssociatedControl = new TextBox();
            InitAssociatedControl();
        }

        /// <summary>Ends showing the element in a text box; the text and selection stay with the element.</summary>
        public void Deactivate()
        {
            if (AssociatedControl != null)
            {
                OnElementDeActivation(EventArgs.Empty);
            }
        }

        public Graphics CreateGraphics()
        {
            return AssociatedControl != null ? AssociatedControl.CreateGraphics() : Graphics.FromHwnd(IntPtr.Zero);
        }

        public Point PointToScreen(Point point)
        {
            return AssociatedControl != null ? AssociatedControl.PointToScreen(point) : new Point(point.X + m_Bounds.X, point.Y + m_Bounds.Y);
        }

        public Point PointToClient(Point point)
        {
            return AssociatedControl != null ? AssociatedControl.PointToClient(point) : new Point(point.X - m_Bounds.X, point.Y - m_Bounds.Y);
        }

        public void SuspendLayout()
        {
            AssociatedControl?.SuspendLayout();
        }

        public void ResumeLayout()
        {
            AssociatedControl?.ResumeLayout();
        }

        /// <summary>Fills the newly created text box from the element and connects its events.</summary>
        protected virtual void InitAssociatedControl()
        {
            TextBox textBox = (TextBox)AssociatedControl;
            textBox.Multiline = m_Multiline;
            textBox.Text = m_Text;
            if (m_Font != null)
            {
                textBox.Font = m_Font;
            }
            textBox.Bounds = m_Bounds;
            textBox.KeyDown += (sender, e) => OnKeyDown(e);
            textBox.KeyUp += (sender, e) => OnKeyUp(e);
            textBox.MouseDown += (sender, e) => OnMouseDown(e);
            textBox.TextChanged += (sender, e) =>
            {
                m_Text = textBox.Text;
                OnTextChanged(e);
            };
            textBox.GotFocus += (sender, e) => GotFocus?.Invoke(this, e);
            textBox.LostFocus += (sender, e) => LostFocus?.Invoke(this, e);
            textBox.Validating += (sender, e) => Validating?.Invoke(this, e);
        }

        /// <summary>Keeps the text and selection of the text box and lets the text box go.</summary>
        protected virtual void OnElementDeActivation(EventArgs eventArgs)
        {
            if (AssociatedControl is TextBox textBox)
            {
                m_Text = textBox.Text;
                m_SelectionStart = textBox.SelectionStart;
                m_SelectionLength = textBox.SelectionLength;
            }
            AssociatedControl?.Dispose();
            AssociatedControl = null;
        }

        protected virtual void OnFontChanged(EventArgs eventArgs)
        {
        }

        protected virtual void OnKeyDown(KeyEventArgs e)
        {
        }

        protected virtual void OnKeyUp(KeyEventArgs e)
        {
        }

        protected virtual void OnMouseDown(MouseEventArgs e)
        {
        }

        protected virtual void OnTextChanged(EventArgs eventArgs)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                AssociatedControl?.Dispose();
                AssociatedControl = null;
            }
            IsDisposed = true;
        }
    }
}
