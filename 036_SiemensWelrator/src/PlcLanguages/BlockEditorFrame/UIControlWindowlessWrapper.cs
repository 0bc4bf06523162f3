/*
 * Adapts a windowless UIElement to the IUIControl interface by forwarding geometry, visibility,
 * focus, layout and event members straight to the wrapped element. Child add, remove, lookup and
 * focus search go through static helpers on AbstractUIControlWindowless, which work on the
 * element's ChildUIElements. An optional point-to-screen function can be set; it is pushed to
 * child IUIControls and is used by CalculatePointToScreen ahead of the element's own conversion.
 * Disposing the wrapper disposes the wrapped element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.WindowlessFramework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
	public class UIControlWindowlessWrapper : IUIControl
	{
		/// <summary>
		/// Set only in the constructor, which rejects null, so every member dereferences it without
		/// a check.
		/// </summary>
		private readonly UIElement m_UIElement;

		/// <summary>
		/// Null means CalculatePointToScreen falls back to the element's own PointToScreen.
		/// </summary>
		private Func<Point, Point> m_PointToScreenCalculator;

		public bool IsDisposed => m_UIElement.IsDisposed;

		public ReceiveClipViewScreenBoundsDelegate ReceiveClipViewScreenBounds { get; set; }

		public Func<Point, Point> PointToScreenCalculator
		{
			get
			{
				return m_PointToScreenCalculator;
			}
			set
			{
				// Only direct children that implement IUIControl receive the new value; other
				// children are skipped here.
				foreach (IUIControl item in m_UIElement.ChildUIElements.OfType<IUIControl>())
				{
					item.PointToScreenCalculator = value;
				}
				m_PointToScreenCalculator = value;
			}
		}

		public string Name
		{
			get
			{
				return m_UIElement.Name;
			}
			set
			{
				m_UIElement.Name = value;
			}
		}

		public IUIControl ParentUIControl
		{
			get
			{
				if (m_UIElement.Parent != null)
				{
					// A parent that is not an IUIControl gets a new wrapper on every read, so two
					// reads return different objects; compare their Instance values instead of the
					// wrappers.
					if (!(m_UIElement.Parent is IUIControl))
					{
						IUIControl result = new UIControlWindowlessWrapper(m_UIElement.Parent);
						return result;
					}
					return (IUIControl)(object)m_UIElement.Parent;
				}
				return null;
			}
		}

		/// <summary>
		/// Exposes the raw element so callers can reach members the interface does not cover.
		/// </summary>
		public object Instance => m_UIElement;

		public event EventHandler GotFocus
		{
			add
			{
				m_UIElement.GotFocus += value;
			}
			remove
			{
				m_UIElement.GotFocus -= value;
			}
		}

		public event EventHandler LostFocus
		{
			add
			{
				m_UIElement.LostFocus += value;
			}
			remove
			{
				m_UIElement.LostFocus -= value;
			}
		}

		public event System.Windows.Forms.DragEventHandler DragOver
		{
			add
			{
				m_UIElement.DragOver += value;
			}
			remove
			{
				m_UIElement.DragOver -= value;
			}
		}

		public event System.ComponentModel.CancelEventHandler Validating
		{
			add
			{
				m_UIElement.Validating += value;
			}
			remove
			{
				m_UIElement.Validating -= value;
			}
		}

		public event System.Windows.Forms.KeyEventHandler KeyDown
		{
			add
			{
				m_UIElement.KeyDown += value;
			}
			remove
			{
				m_UIElement.KeyDown -= value;
			}
		}

		public UIControlWindowlessWrapper(UIElement elem)
		{
			if (elem == null)
			{
				throw new ArgumentNullException("elem");
			}
			m_UIElement = elem;
		}

		public bool Focus()
		{
			return m_UIElement.Focus();
		}

		public void Invalidate()
		{
			m_UIElement.Invalidate();
		}

		public void RemoveUIControl(IUIControl control)
		{
			// Removal, addition and index lookup all act on ChildUIElements, so they see the same
			// children that PointToScreenCalculator updates.
			AbstractUIControlWindowless.RemoveUIControlfromCollection(control, m_UIElement.ChildUIElements);
		}

		public void AddUIControl(IUIControl control)
		{
			AbstractUIControlWindowless.AddUIControlToCollection(control, m_UIElement.ChildUIElements);
		}

		/// <summary>
		/// Expression-bodied, so the helper builds the collection again on each read.
		/// </summary>
		public IList<IUIControl> ChildControls => AbstractUIControlWindowless.CreateChildControlCollection(m_UIElement);

		public int GetChildIndex(IUIControl child)
		{
			return AbstractUIControlWindowless.FindChildIndex(child, m_UIElement.ChildUIElements);
		}

		public Graphics CreateGraphics()
		{
			return m_UIElement.CreateGraphics();
		}

		public bool ContainsFocus => m_UIElement.ContainsFocus;

		public Rectangle Bounds
		{
			get
			{
				return m_UIElement.Bounds;
			}
			set
			{
				m_UIElement.Bounds = value;
			}
		}

		public Size Size
		{
			get
			{
				return m_UIElement.Size;
			}
			set
			{
				m_UIElement.Size = value;
			}
		}

		public Point Location
		{
			get
			{
				return m_UIElement.Location;
			}
			set
			{
				m_UIElement.Location = value;
			}
		}

		public int Height
		{
			get
			{
				return m_UIElement.Height;
			}
			set
			{
				m_UIElement.Height = value;
			}
		}

		public int Width
		{
			get
			{
				return m_UIElement.Width;
			}
			set
			{
				m_UIElement.Width = value;
			}
		}

		public Size ClientSize
		{
			get
			{
				// Only the width and height are kept; a client rectangle at (2,3) sized 50×20
				// gives a ClientSize of 50×20.
				Rectangle clientRectangle = m_UIElement.ClientRectangle;
				return new Size(clientRectangle.Width, clientRectangle.Height);
			}
		}

		public int Top
		{
			get
			{
				return m_UIElement.Top;
			}
			set
			{
				m_UIElement.Top = value;
			}
		}

		public int Bottom => m_UIElement.Bottom;

		public bool Visible
		{
			get
			{
				return m_UIElement.Visible;
			}
			set
			{
				m_UIElement.Visible = value;
			}
		}

		public Point PointToScreen(Point point)
		{
			return m_UIElement.PointToScreen(point);
		}

		public Point PointToClient(Point point)
		{
			return m_UIElement.PointToClient(point);
		}

		public Color BackColor
		{
			get
			{
				return m_UIElement.BackColor;
			}
			set
			{
				m_UIElement.BackColor = value;
			}
		}

		public int TabIndex
		{
			get
			{
				return m_UIElement.TabIndex;
			}
			set
			{
				m_UIElement.TabIndex = value;
			}
		}

		public bool PaintElementAndChildren(Rectangle targetBounds, Graphics g, System.Windows.Forms.PaintEventArgs p)
		{
			return false;
		}

		public bool TabStop
		{
			get
			{
				return m_UIElement.TabStop;
			}
			set
			{
				m_UIElement.TabStop = value;
			}
		}

		/// <summary>
		/// Reading this always throws, because the wrapper has no host element.
		/// </summary>
		public Point LocationToHostElement => throw new NotSupportedException("There is no HostElement.");

		public Point CalculatePointToScreen(Point point)
		{
			// The calculator, when set, decides the result: one that adds (100,50) maps (10,10) to
			// (110,60). The ?? fallback applies only when no calculator is set, since a Point
			// result can never be null.
			return m_PointToScreenCalculator?.Invoke(point) ?? m_UIElement.PointToScreen(point);
		}

		public void SuspendLayout()
		{
			m_UIElement.SuspendLayout();
		}

		public void ResumeLayout()
		{
			m_UIElement.ResumeLayout();
		}

		public bool Focused => m_UIElement.Focused;

		public IUIControl ActiveUIControl => AbstractUIControlWindowless.FindFocusedUIControl(m_UIElement.ChildUIElements);

		public void CorrectDrawToBitmap(Bitmap bmp, Rectangle targetRectangle)
		{
		}

		public void Select()
		{
		}

		public System.ComponentModel.ISite Site
		{
			get
			{
				// Site and Disposed are reached by casting the element to Component.
				return ((System.ComponentModel.Component)m_UIElement).Site;
			}
			set
			{
				((System.ComponentModel.Component)m_UIElement).Site = value;
			}
		}

		public event EventHandler Disposed
		{
			add
			{
				((System.ComponentModel.Component)m_UIElement).Disposed += value;
			}
			remove
			{
				((System.ComponentModel.Component)m_UIElement).Disposed -= value;
			}
		}

		public void Dispose()
		{
			// Because the wrapper disposes its element, disposing any wrapper for it disposes that
			// element too, including a wrapper made by ParentUIControl.
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// When the call comes with disposing false, the element is left untouched, following
			// the standard dispose pattern.
			if (disposing)
			{
				((System.ComponentModel.Component)m_UIElement).Dispose();
			}
		}
	}
}
