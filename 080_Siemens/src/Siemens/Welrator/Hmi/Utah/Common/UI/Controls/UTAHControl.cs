using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	[System.Drawing.ToolboxBitmap(typeof(System.Windows.Forms.Control))]
	public class UTAHControl : Control, IDecorator, IAutotestSupport
	{
		protected DecoratorType  decoratorType;
		protected DecoratorStyle decoratorStyle;
		protected int            decoratorSpacing;
		private TestInfoHolder testInfoHolder = new TestInfoHolder();

		/// <summary>
		/// Initializes a new instance of the UTAHControl class.
		/// </summary>
		public UTAHControl()
		{
			// These starting values match the DefaultValue attributes on the properties, so the
			// designer does not serialize them.
			decoratorType    = DecoratorType.None;
			decoratorStyle   = DecoratorStyle.Auto;
			decoratorSpacing = 0;
		}

		#region IAutotestSupport Members

		/// <summary>
		/// Does nothing when the holder is null.
		/// </summary>
		public void SetAutotestInfo(string info)
		{
			if (testInfoHolder != null)
			{
				testInfoHolder.TestInfoText = info;
			}
		}

		public void SetAutotestId(string id)
		{
			if (testInfoHolder != null)
			{
				testInfoHolder.AutotestId = id;
			}
		}
		
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets and sets the type of the Decorator.
		/// </summary>
		[Category("Decorator"), Description("Specify the type of the decoration to be used. The decoration type specifies mainly the location of the decoration (inside/outside)."), DefaultValue(DecoratorType.None)]
		public DecoratorType DecorationType
		{
			get { return decoratorType; }
			// Goes through the virtual SetDecorationType so a subclass can change or reject the
			// value before it is stored.
			set { decoratorType = SetDecorationType(value); }
		}

		/// <summary>
		/// Gets and sets the style of the Decorator.
		/// </summary>
		[Category("Decorator"), Description("Specify the decoration style to be used for this control."), DefaultValue(DecoratorStyle.Auto)]
		public DecoratorStyle DecorationStyle
		{
			get { return decoratorStyle; }
			set { decoratorStyle = SetDecorationStyle(value); }
		}

		/// <summary>
		/// Specify the width of an additional border in the background color of the control in between the control and the decorator.
		/// </summary>
		[Category("Decorator"), Description("Specify the width of an additional border in the background color of the control in between the control and the decorator."), DefaultValue(0)]
		public int DecorationSpacing
		{
			get { return decoratorSpacing; }
			// Stored as given; no check against negative values.
			set { decoratorSpacing = value; }
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Hook for subclasses; the value returned is what gets stored. The base returns the value
		/// unchanged.
		/// </summary>
		protected virtual DecoratorType SetDecorationType(DecoratorType newValue)
		{
			return newValue;
		}

		protected virtual DecoratorStyle SetDecorationStyle(DecoratorStyle newValue)
		{
			return newValue;
		}
		#endregion

		#region Overrides
		protected override void OnHandleCreated(EventArgs e)
		{
			// Handle is set once the base handler has run, so the holder gets the new handle.
			base.OnHandleCreated(e);

			if (testInfoHolder != null)
			{
				testInfoHolder.Handle = Handle;
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Cleared before the base handler runs, so the holder never keeps a handle that has
			// been destroyed.
			if (testInfoHolder != null)
			{
				testInfoHolder.Handle = IntPtr.Zero;
			}

			base.OnHandleDestroyed(e);
		}
		#endregion

		/// <summary>
		/// Returns the inner rect of this control, currently the client area of the control.
		/// </summary>
		protected Rectangle InnerRect
		{
			get 
			{
				return ClientRectangle;
			}
		}

		#region IDecorator Members

		/// <summary>
		/// Explicit implementation, so callers holding an IDecorator get Control.Visible read-only.
		/// </summary>
		bool IDecorator.Visible
		{
			get { return Visible; }
		}

		#endregion
	}
}
