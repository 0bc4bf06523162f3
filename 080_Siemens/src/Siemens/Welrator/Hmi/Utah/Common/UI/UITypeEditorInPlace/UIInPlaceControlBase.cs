using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// Summary description for UIInPlaceControlBase.
	/// </summary>
	public class UIInPlaceControlBase : HmiUITypeEditor, IInplaceControl
	{
		#region Protected Members

		/// <summary>
		/// Represents whether the the assigned context is in a grid or not
		/// </summary>
		protected bool isInGrid;

		#endregion

		#region Private Members
        /// <summary>
        /// This is a counter rather than a flag, so nested bitmap requests keep
        /// IsCreatingControlBitmap true until the outermost one finishes.
        /// </summary>
        private int isCreatingControlBitmap;
		private bool showControlBitmapAlways;

		#endregion

		#region Constructors and Destructor

		/// <summary>
		/// constructor
		/// </summary>
		public UIInPlaceControlBase() : base()
		{
			// By default the in-place editors ask for neither a drop-down nor a modal dialog.
			editStyle = UITypeEditorEditStyle.None;
			isInGrid = false;
		}

		#endregion

		#region IInplaceControl Members

		/// <summary>
		/// Returns an instance of the editor
		/// </summary>
		/// <returns>An instance of the editor</returns>
		public virtual Control Copy()
		{
			// Subclasses that support in-place editing override this. The base version returns
			// null.
			return null;
		}

		/// <summary>
		/// Returns an instance of the editor
		/// </summary>
		/// <returns>An instance of the editor</returns>
		public virtual Control Copy( ICollection MycontrolPropertiesCollection )
		{
			// This overload ignores the collection by default. Editors such as the radio-button
			// editor override it to use the collection.
			return Copy();
		}


		/// <param name="controlHolder">The graphical object, where the control is draw on.</param>
		/// <param name="size">The control bitmap size.</param>
		/// <param name="typeContext">Context informations.</param>
		/// <returns>The draw control bitmap.</returns>
		public virtual Bitmap ControlBitmap(Control controlHolder, Size size, ITypeDescriptorContext typeContext)
		{
			// The counter goes up before the try block and down in finally, so it is restored even
			// when drawing throws.
			isCreatingControlBitmap++;
			try {

				if (this.EditorControl != null){
					IHmiUITypeEditorControl uitec = this.EditorControl;

					if(uitec != null)
					{
                        if (typeContext != null)
                            uitec.PropertyDescriptor = typeContext.PropertyDescriptor;

						if(typeContext != null)
						{
							IContext context = typeContext.GetService(typeof(IContext)) as IContext;

							Object value = null;
							// The value is read only when both an instance and a property
							// descriptor are present. Otherwise the control starts with null.
							if (typeContext.Instance != null && typeContext.PropertyDescriptor != null)
								value = typeContext.PropertyDescriptor.GetValue(typeContext.Instance);

							// In a bitmap, formatted text is always drawn single-line and without
							// its edit button.
							FormattedTextControl c = uitec as FormattedTextControl;
							if(c != null)
							{
								c.Multiline = false;
								c.IsEditButtonVisible = false;
							}
							uitec.Start(typeContext, context, value);

							IInPlaceUICues inPlaceUICues = uitec as IInPlaceUICues;
							if(inPlaceUICues != null)
							{
								MultiLanguageStringData MLValue = null;
                                // The back colour shows whether the current property value is
                                // valid. The control is started before the colour is set.
                                if (UITypeControlBase.IsValidProperty(typeContext.Instance, typeContext.PropertyDescriptor, context, (IUITypeAdapter)null, out MLValue))
                                {
                                    inPlaceUICues.PropertyBackColor = UITypeControlBase.PropertyValidBackColor;
                                }
                                else
                                {
                                    inPlaceUICues.PropertyBackColor = UITypeControlBase.PropertyInvalidBackColor;
                                }
							}
						}

						try  {
							Control control = uitec as Control;

							if(control != null)
							{
								Bitmap bitmap = null;

								// The control is sized to the requested cell size before capture.
								// The bitmap stays null when there is no holder control.
								control.Size = size;
								if (controlHolder != null)
									bitmap = GraphicsHelper.GetBitmapFromControl(controlHolder, control);
								
								return bitmap;
							}
						}
						finally  {
							// End runs even if capture throws. It also runs when typeContext was
							// null and Start was never called.
							uitec.End();
						}
					}
				}

			}
			finally{
                isCreatingControlBitmap--;
			}
			return null;
		}

		/// <summary>
		/// Returns/Sets whether the control bitmap is shown always
		/// </summary>
		public bool ShowControlBitmapAlways
		{
			get 
			{
				return showControlBitmapAlways;
			}
			set 
			{
				showControlBitmapAlways = value;
			}
		}

		/// <summary>
		/// Returns whether the creation of the control bitmaps is in process
		/// </summary>
		public bool IsCreatingControlBitmap
		{
			get 
			{
                // True while at least one ControlBitmap call is in progress.
                return this.isCreatingControlBitmap!=0;
			}
		}

		/// <summary>
		/// Returns whether the editor has an additonal type editor or not
		/// </summary>
		public virtual bool IsAdditionalTypeEditorSupported
		{
			get 
			{
				return false;
			}
		}

		/// <summary>
		/// Returns an additional type editor if supported
		/// </summary>
		public virtual UITypeEditor AdditionalTypeEditor 
		{
			get 
			{
				return null;
			}
		}

		/// <summary>
		/// Returns whether the the assigned context is in a grid or not
		/// </summary>
		public virtual bool IsInGrid
		{
			get 
			{
				return isInGrid;
			}
			set 
			{
				isInGrid = value;
			}
		}


		#endregion
	}
}
