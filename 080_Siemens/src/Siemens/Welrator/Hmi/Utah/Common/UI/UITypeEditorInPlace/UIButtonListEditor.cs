using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Resources;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// HmiCommonUITypeEditor for selecting a list of buttons
	/// </summary>
	public class UIButtonListEditor : UIInPlaceControlBase
	{
		#region Constructors
		/// <summary>
		/// ButtonListControl is created at once as the editor control, and Copy returns a new
		/// instance of it.
		/// </summary>
		public UIButtonListEditor()
		{
			EditorControl = new ButtonListControl();

			//The control must not have a border because it's not possible to 
			//move the border to the parent
			borderStyle = BorderStyle.None;
		}
		#endregion

		public override System.Object EditValue(	System.ComponentModel.ITypeDescriptorContext typeContext,
			System.IServiceProvider provider,
			System.Object value)
		{
			// Stores the context first so the base EditValue works with the stored typeContext.
			this.SetContext(typeContext, provider);
			return base.EditValue(this.typeContext, provider, value);
		}

		public override System.Windows.Forms.Control Copy()
		{
			return new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.ButtonListControl();
		}

		/// <summary>
		/// No value preview is drawn in the grid cell.
		/// </summary>
		public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
