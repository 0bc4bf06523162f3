using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// Summary description for UIMultiRadioButtonEditor.
	/// </summary>
	public class UIMultiRadioButtonEditor : UIInPlaceControlBase
	{
		#region Constructors and Destructor

		/// <summary>
		/// Constructor
		/// </summary>			
		public UIMultiRadioButtonEditor() : base()
		{
			borderStyle = BorderStyle.None;
		}

		#endregion

		#region Overridden

		/// <summary>
		/// Opens a dropdown control for specifing the parameter value.
		/// </summary>
		/// <param name="typeContext">The context of the editing control.</param>
		/// <param name="provider">Service provider.</param>
		/// <param name="value">The object to edit.</param>
		/// <returns>The changed value of the edited object.</returns>
		public override object EditValue(ITypeDescriptorContext typeContext, IServiceProvider provider, object value)
		{
			SetContext(typeContext, provider);	//set context values

			// The context is set first, so the base call receives the context that was just
			// stored.
			return base.EditValue(this.typeContext, provider, value);
		}

		/// <summary>
		/// Creates the editor control intance.
		/// </summary>
		/// <returns>The created instance of the editor control.</returns>
		public override Control Copy( ICollection MycontrolPropertiesCollection )
		{
			// Only the collection overload is overridden here. The parameterless Copy still
			// returns null from the base class.
			return	new MultiRadioButtonControl( MycontrolPropertiesCollection );
		}

		/// <summary>
		/// Draws the value using the editor when the parameter value is drawn.
		/// </summary>
		/// <param name="e">Paint event values.</param>
		public override void PaintValue(PaintValueEventArgs e)
		{
		}

		/// <summary>
		/// Returns wheter the parameter value can be drawn using the editor.
		/// </summary>
		/// <param name="context">The context of the editing control.</param>
		/// <returns><c>TRUE</c> if paint value is supported; <c>FALSE</c> otherwise.</returns>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context) 
		{
			// Paired with the empty PaintValue, so the grid draws nothing for this value.
			return false;
		}

		#endregion
		
	}
}
