/*
 * Adds decorator settings to the panel. A change of type or style repaints the panel's bounds on
 * its parent, because the decoration is drawn around the panel there. The spacing is only stored.
 */
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// The panel as a decorated control: the decorator host draws the frame or separators the
	/// panel asks for around it, as for the other decorated controls.
	/// </summary>
	public partial class Panel : IDecorator
	{
		private DecoratorType decoratorType = DecoratorType.None;
		private DecoratorStyle decoratorStyle = DecoratorStyle.Auto;
		private int decorationSpacing;

		[Category("Decorator"), Description("Specify the decoration type to be used for this control."), DefaultValue(DecoratorType.None)]
		public DecoratorType DecorationType
		{
			get { return this.decoratorType; }
			set
			{
				if (this.decoratorType != value)
				{
					this.decoratorType = value;
					// Only a real change repaints, and only the panel's area of the parent,
					// without its children; with no parent nothing is repainted.
					this.Parent?.Invalidate(this.Bounds, false);
				}
			}
		}

		[Category("Decorator"), Description("Specify the decoration style to be used for this control."), DefaultValue(DecoratorStyle.Auto)]
		public DecoratorStyle DecorationStyle
		{
			get { return this.decoratorStyle; }
			set
			{
				if (this.decoratorStyle != value)
				{
					this.decoratorStyle = value;
					this.Parent?.Invalidate(this.Bounds, false);
				}
			}
		}

		[Category("Decorator"), Description("Specify the width of an additional border in the background color of the control in between the control and the decorator."), DefaultValue(0)]
		public int DecorationSpacing
		{
			get { return this.decorationSpacing; }
			// Unlike type and style, setting the spacing repaints nothing.
			set { this.decorationSpacing = value; }
		}

		/// <summary>
		/// Maps the interface's visibility to the control's own Visible property.
		/// </summary>
		bool IDecorator.Visible
		{
			get { return this.Visible; }
		}
	}
}
