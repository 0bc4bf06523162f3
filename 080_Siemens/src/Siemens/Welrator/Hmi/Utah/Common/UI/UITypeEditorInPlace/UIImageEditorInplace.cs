using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl; 
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// Summary description for UIImageEditorInplace.
	/// </summary>
	public class UIImageEditorInplace : UIInPlaceControlBase
	{
		#region constructors & destructor

		public UIImageEditorInplace()
		{
			// This constructor creates the shared editor control.
			EditorControl   = new ImageControlInplace();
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
			return new ImageControlInplace();
		}

		/// <param name="e">Paint event values.</param>
		public override void PaintValue(PaintValueEventArgs e)
		{
			Graphics g = e.Graphics;
			Type type = e.Value != null ? e.Value.GetType() : null;
			
			// The same dot-dot-dot icon is drawn at the origin whatever the value is. The bitmap
			// is disposed after drawing.
			using (Bitmap icon = UITypeControl.UITypeControl.GetDotDotDotBitmap())
			{
				g.DrawImage(icon, 0, 0);	
			}
		}

		/// <param name="context">The context of the editing control.</param>
		/// <returns><c>TRUE</c> if paint value is supported; <c>FALSE</c> otherwise.</returns>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context) 
		{
			// Always true, so the grid always calls PaintValue for this editor.
			return true;
		}

		#endregion
	}
}
