/*
 * A WinForms list view that starts with the theme's list-view header font and stores three
 * decoration settings that it exposes through IDecorator. For automated tests it keeps a
 * TestInfoHolder whose handle follows the control's native window handle through the create and
 * destroy overrides. The autotest id and info can be set at any time.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator;         // IDecorator
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;                      // FontMetrics 

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/**
		 * This class is the base for all ListView controls.
		 */
	[System.ComponentModel.DesignerCategory("None")]
	public class ListView : System.Windows.Forms.ListView, IDecorator, IAutotestSupport
	{

		/// <summary>
		/// Protected, so subclasses can read the stored decoration settings directly without going
		/// through the Set hooks.
		/// </summary>
		protected DecoratorType decoratorType;
		protected DecoratorStyle decoratorStyle;
		protected int decoratorSpacing;

		/**
		 * Constructor. Sets initial values
		 */
		public ListView()
		{
			Font = FontMetrics.ListViewHeadFont;
		}

		/**
		 * This function creates a link between testInfoHolder and the Handle of this very Control
		 * 
		 */

		private TestInfoHolder testInfoHolder = new TestInfoHolder();
		/// <summary>
		/// Only writes to the holder, so it works whether or not the native handle exists yet.
		/// </summary>
		public void SetAutotestInfo(string info) {
			testInfoHolder.TestInfoText = info;
		}

		public void SetAutotestId(string id) {
			testInfoHolder.AutotestId = id;
		}
		/// <summary>
		/// The base call runs first, so the handle exists and HandleCreated subscribers have run
		/// before the holder receives it.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e) {
			base.OnHandleCreated(e);
			testInfoHolder.Handle = base.Handle;			
		}

		/// <summary>
		/// The holder is cleared before the base call, so while and after the window is destroyed
		/// it no longer carries the old handle value.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e) {	
			testInfoHolder.Handle = IntPtr.Zero;
			base.OnHandleDestroyed(e);		
		}

		#region IDecorator
		[System.ComponentModel.Category("Decorator")]
		[System.ComponentModel.Description("Specify the type of the decoration to be used. The decoration type specifies mainly the location of the decoration (inside/outside).")]
		[System.ComponentModel.DefaultValue(DecoratorType.None)]
		public DecoratorType DecorationType
		{
			get
			{
				return decoratorType;
			}
			set
			{
				// The value passes through the virtual hook, so an override in a subclass decides
				// what is actually stored.
				decoratorType = SetDecorationType(value);
			}
		}

		[System.ComponentModel.Category("Decorator")]
		[System.ComponentModel.Description("Specify the decoration style to be used for this control.")]
		[System.ComponentModel.DefaultValue(DecoratorStyle.Auto)]
		public DecoratorStyle DecorationStyle
		{
			get
			{
				return decoratorStyle;
			}
			set
			{
				decoratorStyle = SetDecorationStyle(value);
			}
		}

		[System.ComponentModel.Category("Decorator")]
		[System.ComponentModel.Description("Specify the width of an additional border in the background color of the control in between the control and the decorator.")]
		[System.ComponentModel.DefaultValue(0)]
		public int DecorationSpacing
		{
			get
			{
				return decoratorSpacing;
			}
			set
			{
				// Stored exactly as given, with no hook and no range check, so negative values are
				// kept too.
				decoratorSpacing = value;
			}
		}

		/// <summary>
		/// The default hooks store values unchanged, and overrides may return a different value to
		/// coerce the setting.
		/// </summary>
		protected virtual DecoratorType SetDecorationType(DecoratorType newValue) { return newValue; }
		protected virtual DecoratorStyle SetDecorationStyle(DecoratorStyle newValue) { return newValue; }
		#endregion

		#region IDecorator Members

		/// <summary>
		/// Explicit interface member: IDecorator sees a read-only Visible that is backed by the
		/// control's own Visible.
		/// </summary>
		bool IDecorator.Visible
		{
			get
			{
				return base.Visible;
			}
		}
		#endregion
	}
}
