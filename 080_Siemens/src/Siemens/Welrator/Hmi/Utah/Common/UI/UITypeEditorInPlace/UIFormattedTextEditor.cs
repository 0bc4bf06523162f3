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
	/// Summary description for UIFormattedTextEditor.
	/// </summary>
	public class UIFormattedTextEditor : UIInPlaceControlBase
	{
		#region Private Members

		/// <summary>
		/// formattedTextControl
		/// </summary>
		private FormattedTextControl formattedTextControl	= null;
		private FormattedTextControl formattedTextControlCopy = null;

		#endregion

		#region Constructors and Destructor

		/// <summary>
		/// The editor draws no border of its own and asks for its control bitmap to be shown at all
		/// times.
		/// </summary>
		public UIFormattedTextEditor()
		{
			borderStyle = BorderStyle.None;
			ShowControlBitmapAlways = true;
		}

		#endregion

		#region Overridden

		/// <summary>
		/// Creates the editor control intance.
		/// </summary>
		/// <returns>The created instance of the editor control.</returns>
		protected override IHmiUITypeEditorControl CreateEditorControl()
		{
			// Any earlier control is disposed before it is replaced, so calling this again does
			// not leave the old control alive.
			if( formattedTextControl != null )
			{
				if( formattedTextControl.IsDisposed == false )
					formattedTextControl.Dispose();
				
				formattedTextControl = null;
			}
			
			// The constructor flag is true only when the editor is not hosted in a grid.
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

            // The value is read from the control made by Copy before the drop-down runs. It stays
            // null if Copy has not been called.
            Object oldFormattedTextControl = null;
			if (formattedTextControlCopy != null)
				oldFormattedTextControl = formattedTextControlCopy.Value;

			newValue = value;
			// The drop-down opens only when an editor control exists and a service provider is
			// given. Otherwise the incoming value is returned unchanged.
			if (EditorControl != null && editorControl != null && provider != null)
			{
				IWindowsFormsEditorService editorService =
					provider.GetService(typeof(IWindowsFormsEditorService)) as
					IWindowsFormsEditorService;

				if (editorService != null)
				{
					// AdditionalTypeEditor returns a new UIFormattedTextEditor on every call, so
					// the drop-down comes from a separate editor instance, not from this one.
					HmiUITypeEditor hmiTypeEditor = AdditionalTypeEditor as HmiUITypeEditor;

					if( hmiTypeEditor != null )
					{
						FormattedTextControl dropDownControl = hmiTypeEditor.EditorControl as FormattedTextControl;
						if( dropDownControl != null )
						{
							// The drop-down gets a fixed size of 80 by 120.
							dropDownControl.Size = new System.Drawing.Size(80,120);

							dropDownControl.PropertyDescriptor = typeContext.PropertyDescriptor;

                            // Once a control has been created, the value held by the in-place copy
                            // is used instead of the passed value, so text typed in the cell
                            // carries over into the drop-down.
                            Object Mvalue = value;
                            if (formattedTextControl != null)
                            {
                                if (oldFormattedTextControl != null)
                                    Mvalue = oldFormattedTextControl;
                                else if (formattedTextControlCopy != null && formattedTextControlCopy.Value != null)
                                    Mvalue = formattedTextControlCopy.Value;
                            }

							dropDownControl.Start( this.typeContext, UtahContext, Mvalue );
							
							editorService.DropDownControl(dropDownControl);

							// The new value is taken and the change is reported only when the
							// drop-down says its data changed. Otherwise newValue stays the value
							// that was passed in.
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

			// The context is reset on every path before returning, whether or not the drop-down
			// was shown.
			ResetContext();	//reset context values

			return newValue;
		}

		/// <summary>
		/// A reference to the new control is kept so that EditValue can later read its current
		/// value. Each call replaces the previous copy.
		/// </summary>
		public override Control Copy()
		{
			
			formattedTextControlCopy = new FormattedTextControl(IsInGrid == false);
			return formattedTextControlCopy;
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
				// No additional editor is offered until CreateEditorControl has made a control.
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
				return new UIFormattedTextEditor();
			}
		}

		#endregion
	}

	/// <summary>
	/// Summary description for UIFormattedTextEditorChangeLog.
	/// </summary>
	public class UIFormattedTextEditorChangeLog : UIFormattedTextEditor
	{
		#region Private Members

		/// <summary>
		/// formattedTextControl
		/// </summary>
		private FormattedTextControlChangeLog formattedTextControl	= null;

		#endregion

		#region Constructors and Destructor

		/// <summary>
		/// This class declares its own formattedTextControl, which hides the base field. The base
		/// field is never set here, so the inherited IsAdditionalTypeEditorSupported always returns
		/// false for this class.
		/// </summary>
		public UIFormattedTextEditorChangeLog()
		{
		}

		#endregion

		#region Overridden

		/// <summary>
		/// Creates the editor control intance.
		/// </summary>
		/// <returns>The created instance of the editor control.</returns>
		protected override IHmiUITypeEditorControl CreateEditorControl()
		{
			// Any earlier control is disposed before it is replaced, as in the base class.
			if( formattedTextControl != null )
			{
				if( formattedTextControl.IsDisposed == false )
					formattedTextControl.Dispose();

				formattedTextControl = null;
			}

			formattedTextControl = new FormattedTextControlChangeLog(IsInGrid == false);

			return formattedTextControl;
		}

		#endregion
	}

}
