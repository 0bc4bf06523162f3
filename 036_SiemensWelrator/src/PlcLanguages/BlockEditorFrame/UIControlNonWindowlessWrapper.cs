using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.PLInternal.Internal;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// A wrapper for a control that is not designed as windowlessly, so windowless functions are not supported.
    /// Since windowlessly will be a legacy concept in the future, the support for it should be disappear slowly.
    /// </summary>
    public class UIControlNonWindowlessWrapper : IUIControl
    {
        #region Constructor
        private readonly Control m_Control;
        /// <summary>
        /// Every member forwards to this control, so state set through one wrapper is visible
        /// through any other wrapper of the same control.
        /// </summary>
        public UIControlNonWindowlessWrapper(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            this.m_Control = control;
        }
        #endregion

        public ReceiveClipViewScreenBoundsDelegate ReceiveClipViewScreenBounds { get; set; }
        /// <summary>
        /// This is read only by CalculatePointToScreen. PointToScreen ignores it.
        /// </summary>
        public Func<Point, Point> PointToScreenCalculator { get; set; }

        #region IUIControl Members
        public bool IsDisposed
        {
            get
            {
                return m_Control.IsDisposed;
            }
        }

        public string Name
        {
            get
            {
                return m_Control.Name;
            }
            set
            {
                m_Control.Name = value;
            }
        }

        public IUIControl ParentUIControl
        {
            get {
                if (m_Control.Parent != null)
                    return new UIControlNonWindowlessWrapper(m_Control.Parent);
                else
                    return null;
            }
        }

        public object Instance
        {
            get
            {
                return m_Control;
            }
            
        }

        /// <summary>
        /// Explicit declaration is used because the WindowlessElement doesn't have a direct key down
        /// event. It is still implemented by the Windowless control. Therefore only for the Windowed component
        /// there is the direct mapping.
        /// </summary>
        public event KeyEventHandler KeyDown
        {
            add
            {
                // Handlers are attached to the control itself, so the sender they receive is the
                // Control, not this wrapper. Removing a handler through another wrapper of the
                // same control also works.
                m_Control.KeyDown += value;
            }
            remove
            {
                m_Control.KeyDown -= value;
            }
        }

        public void Invalidate()
        {
            m_Control.Invalidate();
        }

        public bool Focus()
        {
            // This returns false when the control cannot take input focus, for example while it is
            // hidden or disabled.
            return m_Control.Focus();
        }

        public event EventHandler GotFocus
        {
            add
            {
                m_Control.GotFocus += value;
            }
            remove
            {
                m_Control.GotFocus -= value;
            }
        }

        public event EventHandler LostFocus
        {
            add
            {
                m_Control.LostFocus += value;
            }
            remove
            {
                m_Control.LostFocus -= value;
            }
        }

        /// <summary>
        /// Explicit declaration is used because the WindowlessElement doesn't have a direct drag over
        /// event. It is still implemented by the Windowless control. Therefore only for the Windowed component
        /// there is the direct mapping.
        /// </summary>
        public event DragEventHandler DragOver
        {
            add
            {
                m_Control.DragOver += value;
            }
            remove
            {
                m_Control.DragOver -= value;
            }
        }

        /// <summary>
        /// Explicit declaration is used because the WindowlessElement doesn't have a direct validating
        /// event. It is still implemented by the Windowless control. Therefore only for the Windowed component
        /// there is the direct mapping.
        /// Hast to be public, because has to be visible for the ReG that is still in the PLInternal.
        /// </summary>
        public  event CancelEventHandler Validating
        {
            add
            {
                m_Control.Validating += value;
            }
            remove
            {
                m_Control.Validating -= value;
            }
        }

        public void RemoveUIControl(IUIControl control)
        {
            // Keeping child handling in the shared helpers keeps add, remove and index lookup
            // consistent on the control's Controls collection.
            AbstractUIControlNonWindowless.RemoveUIControlfromCollection(control, this.m_Control.Controls);
        }

        public void AddUIControl(IUIControl control)
        {
            AbstractUIControlNonWindowless.AddUIControlToCollection(control, this.m_Control.Controls);
        }

        public IList<IUIControl> ChildControls
        {
            get
            {
                // The helper is called again on every read, so take a local copy when the list is
                // used repeatedly.
                return AbstractUIControlNonWindowless.CreateChildControlCollection(this.m_Control);
            }
        }

        /// <summary>
        /// Gets the index of the specified child control in the UIControl collection. 
        /// </summary>
        /// <param name="child">child control</param>
        /// <returns>The index of the given child control.</returns>
        public int GetChildIndex(IUIControl child)
        {
            return AbstractUIControlNonWindowless.FindChildIndex(child, this.m_Control.Controls);
        }

        public Graphics CreateGraphics()
        {
            // The caller must dispose the returned Graphics. If the control has no window handle
            // yet, this creates one.
            return m_Control.CreateGraphics();
        }

        /// <summary>
        /// This is true when the control or any of its children has focus, unlike Focused.
        /// </summary>
        public bool ContainsFocus { get { return m_Control.ContainsFocus; } }

        public Rectangle Bounds
        {
            get
            {
                return m_Control.Bounds;
            }
            set
            {
                m_Control.Bounds = value;
            }
        }

        public Size Size
        {
            get
            {
                return m_Control.Size;
            }
            set
            {
                m_Control.Size = value;
            }
        }

        public Point Location
        {
            get
            {
                return m_Control.Location;
            }
            set
            {
                m_Control.Location = value;
            }
        }

        public int Height
        {
            get
            {
                return m_Control.Height;
            }
            set
            {
                m_Control.Height = value;
            }
        }

        public int Width
        {
            get
            {
                return m_Control.Width;
            }
            set
            {
                m_Control.Width = value;
            }
        }

        /// <summary>
        /// This is read-only here, so change Size or Bounds instead.
        /// </summary>
        public Size ClientSize
        {
            get
            {
                return m_Control.ClientSize;
            }
        }

        public int Top
        {
            get
            {
                return m_Control.Top;
            }
            set
            {
                m_Control.Top = value;
            }
        }

        public int Bottom
        {
            // This equals Top plus Height, for example Top 10 and Height 25 give Bottom 35.
            get { return m_Control.Bottom; }
        }

        public bool Visible
        {
            get
            {
                return m_Control.Visible;
            }
            set
            {
                m_Control.Visible = value;
            }
        }

        /// <summary>
        /// Converts the coordinates relative tu this UIControl to screen coordinates.
        /// </summary>
        /// <param name="point">Point relative to the control itself.</param>
        /// <returns>Absolut point in screen coordinates.</returns>
        public Point PointToScreen(Point point)
        {
            return m_Control.PointToScreen(point);
        }

        /// <summary>
        /// Converts the coordinates relative to the screen to this control.
        /// </summary>
        /// <param name="point">Point in absolut coordiantes.</param>
        /// <returns>Point relative to the control itself.</returns>
        public Point PointToClient(Point point)
        {
            return m_Control.PointToClient(point);
        }

        public Color BackColor
        {
            get { return m_Control.BackColor; }
            set { m_Control.BackColor = value; }
        }

        public void SuspendLayout()
        {
            m_Control.SuspendLayout();
        }

        public void ResumeLayout()
        {
            // The parameterless overload also performs any layout that was held back while layout
            // was suspended.
            m_Control.ResumeLayout();
        }

        public bool Focused
        {
            get
            {
                return m_Control.Focused;
            }
        }

        public IUIControl ActiveUIControl
        {
            get {
                IContainerControl containerControl = m_Control as IContainerControl;
                if (containerControl != null)
                {
                    if (containerControl.ActiveControl != null)
                    {
                        // A new wrapper is made on every read, and disposing it disposes the
                        // active control itself. Only controls that implement IContainerControl,
                        // such as forms and user controls, report an active control. Any other
                        // control gives null.
                        return new  UIControlNonWindowlessWrapper(containerControl.ActiveControl);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        public int TabIndex
        {
            get { return m_Control.TabIndex; }
            set { m_Control.TabIndex = value; }
        }

        /// <summary>
        /// This methodcan NOT be implemented. Because the lack of windowless elements.
        /// </summary>
        /// <param name="targetBounds"></param>
        /// <param name="g"></param>
        /// <param name="p"></param>
        /// <returns>Always false.</returns>
        public bool PaintElementAndChildren(Rectangle targetBounds, Graphics g, PaintEventArgs p)
        {
            // False tells the caller that nothing was painted, so it must paint by other means.
            return false;
        }

        public bool TabStop
        {
            get { return m_Control.TabStop; }
            set { m_Control.TabStop = value; }
        }

        public Point LocationToHostElement
        {
            // Callers must not read this on this wrapper, because every read throws.
            get { throw new System.NotSupportedException("There is no HostElement."); }
        }

        public Point CalculatePointToScreen(Point point)
        {
            // The injected calculator takes priority. Without one, this falls back to the
            // control's own PointToScreen.
            return PointToScreenCalculator == null? PointToScreen(point) : PointToScreenCalculator(point);
        }

        /// <summary>
        /// The bitmap is left unchanged.
        /// </summary>
        public void CorrectDrawToBitmap(Bitmap bmp, Rectangle targetRectangle)
        {
            //There is no correction needed here so we just draw the view.
        }

        public void Select()
        {
            m_Control.Select();
        }

        [Obsolete("The old Windowless won't be supported in future")]
        public bool WindowlessMode
        {
            get
            {
                // The setter ignores its value, so after WindowlessMode is set to true this still
                // reads false.
                return false;
            }
            set
            {
                //Intentionally not implemented.
            }
        }

        public bool WindowlessActivated
        {
            get
            {
                // This always reads false, whatever was last assigned.
                return false;
            }
            set
            {
                // no operation. This implementation does not support windowless operation.
            }
        }

        public void Activate()
        {
            // no operation. This implementation does not support windowless operation.
        }

        public void Deactivate()
        {
            // no operation. This implementation does not support windowless operation.
        }

        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            // This follows the standard dispose pattern, so a derived class that adds a finalizer
            // is not finalized a second time.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The wrapper owns the wrapped control. Disposing any wrapper disposes the
                // control, even wrappers handed out by ParentUIControl or ActiveUIControl.
                m_Control.Dispose();
            }
        }
        #endregion

        #region IComponent Members

        public ISite Site
        {
            get
            {
                return m_Control.Site;
            }
            set
            {
                m_Control.Site = value;
            }
        }

        /// <summary>
        /// This fires whenever the wrapped control is disposed, whether through this wrapper,
        /// another wrapper or the control directly.
        /// </summary>
        public event EventHandler Disposed
        {
            add
            {
                m_Control.Disposed += value;
            }
            remove
            {
                m_Control.Disposed -= value;
            }
        }

        #endregion
    }
}
