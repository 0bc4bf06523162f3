using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// Summary description for UIHmiSingleLineTextEditor.
	/// </summary>
	public class UIHmiSingleLineTextEditor : UIInPlaceControlBase
	{
		#region Private Members

		/// <summary>
		/// formattedTextControl
		/// </summary>
		private FormattedTextControl formattedTextControl	= null;

		#endregion

		#region Constructors and Destructor

		public UIHmiSingleLineTextEditor()
			: base()
		{
		}

		#endregion

		#region Overridden

		public override Control Copy()
		{
			// The flag is always false here, whether or not the editor is in a grid.
			formattedTextControl = new FormattedTextControl(false);

			formattedTextControl.SingleLineTextEditor = true;

			IHmiUITypeEditorControl uitec = formattedTextControl;
			// The context is taken at copy time. A copy made before a context is set gets the
			// context as it stands at that moment.
			uitec.Context = this.UtahContext;

			return uitec as Control;
		}

		/// <summary>
		/// Opens a dropdown control for specifing the parameter value.
		/// </summary>
		/// <param name="typeContext">The context of the editing control.</param>
		/// <param name="provider">Service provider.</param>
		/// <param name="value">The object to edit.</param>
		/// <returns>The changed value of the edited object.</returns>
		public override object EditValue(ITypeDescriptorContext typeContext, IServiceProvider provider, object value)
		{
			// The context is set first, so the base call receives the context that was just
			// stored.
			SetContext(typeContext, provider);	//set context values

			return base.EditValue(this.typeContext, provider, value);
		}

		/// <returns>The created instance of the editor control.</returns>
		protected override IHmiUITypeEditorControl CreateEditorControl()
		{
			return Copy() as IHmiUITypeEditorControl;
		}

		#endregion
	}
}
