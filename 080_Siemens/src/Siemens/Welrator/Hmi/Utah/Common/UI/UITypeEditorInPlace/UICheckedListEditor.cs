using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Resources;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// HmiCommonUITypeEditor for selecting True/False of properties
	/// </summary>
	public class UICheckedListEditor : UIInPlaceControlBase
	{
		#region Constructors
		/// <summary>
		/// No editor control is built here; Copy creates a CheckedListControl from the control
		/// collection.
		/// </summary>
		public UICheckedListEditor()
		{
			//The control must not have a border because it's not possible to 
			//move the border to the parent
			borderStyle = BorderStyle.None;
		}
		#endregion

		public override object EditValue(
			System.ComponentModel.ITypeDescriptorContext typeContext,
			System.IServiceProvider provider,
			object value)
		{
			// Stores the context before the base call, which then receives the stored typeContext.
			this.SetContext(typeContext, provider);
			return base.EditValue(this.typeContext, provider, value);
		}

		public override System.Windows.Forms.Control Copy(System.Collections.ICollection controlCollection)
		{
			return new CheckedListControl(controlCollection);
		}

		/// <summary>
		/// The checked list has no preview painting in the grid cell.
		/// </summary>
		public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
