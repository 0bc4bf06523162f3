using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// Summary description for UIHmiTextEditor.
	/// </summary>
	public class UIHmiTextEditor : UIInPlaceControlBase
	{
		#region Private Members

		/// <summary>
		/// formattedTextControl
		/// </summary>
		private FormattedTextControl formattedTextControl	= null;

		#endregion

		#region Constructors and Destructor

		public UIHmiTextEditor()
		{
			// Asks for the control bitmap to be shown at all times.
			ShowControlBitmapAlways = true;
		}

		#endregion

		#region Overridden

		/// <summary>
		/// The new control is stored in the field and replaces any earlier one. CreateEditorControl
		/// also goes through Copy, so the field holds whichever control was made last.
		/// </summary>
		public override Control Copy()
		{
			formattedTextControl = new FormattedTextControl(IsInGrid == false);
			return formattedTextControl;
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
			SetContext(typeContext, provider);	//set context values

			newValue = value;
			if (EditorControl != null && editorControl != null && provider != null)
			{
				IWindowsFormsEditorService editorService =
					provider.GetService(typeof(IWindowsFormsEditorService)) as
					IWindowsFormsEditorService;

				if (editorService != null)
				{
					HmiUITypeEditor hmiTypeEditor = AdditionalTypeEditor as HmiUITypeEditor;

					if( hmiTypeEditor != null )
					{
						FormattedTextControl dropDownControl = hmiTypeEditor.EditorControl as FormattedTextControl;
						if( dropDownControl != null )
						{
							dropDownControl.Size = new System.Drawing.Size(80,120);
							
							dropDownControl.PropertyDescriptor = typeContext.PropertyDescriptor;

							// Once a control exists, its current value takes precedence over the
							// passed value.
							Object Mvalue = value;
							if (formattedTextControl != null)
								Mvalue = formattedTextControl.Value;

							dropDownControl.Start( this.typeContext, UtahContext, Mvalue );
							
							editorService.DropDownControl(dropDownControl);

							// The change is reported only when the drop-down says its data
							// changed.
							if( dropDownControl.DataChanged == true)
							{
								modified = true;
								newValue = dropDownControl.Value;

								if( this.typeContext != null )
									this.typeContext.OnComponentChanged();
							}

							if( dropDownControl != null )
								dropDownControl.End(); //end control edit

							dropDownControl.Dispose();
						}
					}
				}
			}

			// The context is reset on every path before returning.
			ResetContext();	//reset context values

			return newValue;
		}

		/// <summary>
		/// Creates the editor control intance.
		/// </summary>
		/// <returns>The created instance of the editor control.</returns>
		protected override IHmiUITypeEditorControl CreateEditorControl()
		{
			return Copy() as IHmiUITypeEditorControl;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Is additional type editor supported
		/// </summary>
		public override bool IsAdditionalTypeEditorSupported
		{
			get 
			{
				// No additional editor is offered until Copy has made a control.
				if (formattedTextControl != null )
					return formattedTextControl.RequireAdditionalEditor;
				else 
					return false;
			}
		}

		/// <summary>
		/// Represents the additional type editor
		/// </summary>
		public override UITypeEditor AdditionalTypeEditor 
		{
			get 
			{
				// The drop-down is served by a new UIFormattedTextEditor on every call.
				return new UIFormattedTextEditor();
			}
		}

		#endregion
	}
}
