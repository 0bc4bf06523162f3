using System;
using System.Collections;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// HmiCommonUITypeEditor for selecting the behavior of Radiobutton values
	/// </summary>
	public class UIBoolRadioButtonEditor : UIInPlaceControlBase
	{

		#region Constructors
		/// <summary>
		/// Creates no editor control here; the control is built in Copy from the property
		/// collection passed in.
		/// </summary>
		public UIBoolRadioButtonEditor()
		{
			//The control must not have a border because it's not possible to
			//move the border to the parent
			borderStyle = BorderStyle.None;
		}
		#endregion

		// needed for multiselect
		public override System.Object EditValue(
			System.ComponentModel.ITypeDescriptorContext typeContext,
			System.IServiceProvider provider,
			System.Object value)
		{
			// Stores the context before calling the base class, and the base call is given the
			// stored typeContext instead of the raw parameter. This is needed for multiselect.
			this.SetContext(typeContext, provider);
			return base.EditValue(this.typeContext, provider, value);
		}


		public override System.Windows.Forms.Control Copy(ICollection myControlPropertiesCollection)
		{
			return new BoolRadioButtonControl(myControlPropertiesCollection);
		}

		/// <summary>
		/// Display a description of the value in its visual representation.
		/// </summary>
		/// <param name="e"></param>
		public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e)
		{
		}

		/// <summary>
		/// Returning false stops the grid from drawing a value preview, which matches the empty
		/// PaintValue.
		/// </summary>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
