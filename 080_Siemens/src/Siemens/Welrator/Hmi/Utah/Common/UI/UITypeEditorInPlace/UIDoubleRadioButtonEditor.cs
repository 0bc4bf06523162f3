using System;
using System.Collections;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// HmiCommonUITypeEditor for selecting the behavior of Radiobutton values
	/// </summary>
	public class UIDoubleRadioButtonEditor : UIInPlaceControlBase
	{
		#region Constructors
		/// <summary>
		/// No editor control is built here; Copy creates a DoubleRadioButtonControl from the
		/// property collection passed in.
		/// </summary>
		public UIDoubleRadioButtonEditor()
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
			// Stores the context before calling the base class, which is needed for multiselect.
			this.SetContext(typeContext, provider);
			return base.EditValue(this.typeContext, provider, value);
		}

		public override System.Windows.Forms.Control Copy(ICollection myControlPropertiesCollection)
		{
			return new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.DoubleRadioButtonControl(myControlPropertiesCollection);
		}

		/// <summary>
		/// Display a description of the value in its visual representation.
		/// </summary>
		/// <param name="e"></param>
		public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e)
		{
		}

		/// <summary>
		/// No value preview is drawn in the grid cell.
		/// </summary>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
