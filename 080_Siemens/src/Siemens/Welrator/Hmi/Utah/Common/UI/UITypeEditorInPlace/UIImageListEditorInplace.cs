using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl; 
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// Summary description for UIImageListEditorInplace.
	/// </summary>
	public class UIImageListEditorInplace : UIInPlaceControlBase
	{
		#region constructors & destructor

		public UIImageListEditorInplace()
		{
			// The list control is created for the image list type.
			EditorControl   = new TextImageListControlInplace(ListType.Image);
			borderStyle     = BorderStyle.None;
		}

		#endregion
		
		#region Overridden Methods

		/// <param name="typeContext">The context of the editing control.</param>
		/// <param name="provider">Service provider.</param>
		/// <param name="value">The object to edit.</param>
		/// <returns>The changed value of the edited object.</returns>
		public override object EditValue(ITypeDescriptorContext typeContext, IServiceProvider provider, object value)
		{
			// The context is set first, so the base call receives the context that was just
			// stored.
			SetContext( typeContext, provider);	
			return base.EditValue(this.typeContext, provider, value);
		}

		/// <returns>The created instance of the editor control.</returns>
		public override Control Copy()
		{
			return new TextImageListControlInplace(ListType.Image);
		}


		/// <param name="context">The context of the editing control.</param>
		/// <returns><c>TRUE</c> if paint value is supported; <c>FALSE</c> otherwise.</returns>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context) 
		{
			// The grid does not ask this editor to paint the value.
			return false;
		}

		#endregion
	}
}
