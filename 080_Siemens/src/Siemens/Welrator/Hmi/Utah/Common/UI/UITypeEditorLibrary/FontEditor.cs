/*
 * Property-grid editor that opens a font dialog modally for one selected object. EditValue finds a
 * context through the provider or the edited object and asks the overridable GetFontDialogAdapter
 * for an adapter. It falls back to a plain FontDialog when no context exists or when building the
 * adapter throws a SystemException other than OutOfMemoryException. A clone of the chosen font is
 * returned on OK. Cancel or a missing editor service returns the incoming value unchanged.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	using System;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.ComponentModel;

	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

    /// <summary>
    /// Derive this class and override GetFontDialogAdapter if necessary
    /// </summary>
    /// \ingroup UITypeEditor
    ///
    public class FontEditor : UITypeEditor
    {
        private IWindowsFormsEditorService edSvc;

        #region Constructors
        
        /// <summary>
        /// Constructor
        /// </summary>
        public FontEditor()
        {
        }

        #endregion


        #region Methods inherited from UITypeEditor

        /// <summary>
        /// Returns UITypeEditorEditStyle.Modal to indicate that this object will be
        /// displayed in a modal dialog box when invoked.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // An array instance means several objects are selected. Those get the base edit style,
            // so no dialog button is shown.
            if (context != null && context.Instance != null && !(context.Instance is Array))	//No support for invoke multiselect
            {
                return UITypeEditorEditStyle.Modal;
            }

            return base.GetEditStyle(context);
        }

        #endregion

        /// <summary>
        /// override EditValue()
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
			if (context != null && context.Instance != null && provider != null)
			{
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc != null)
				{
					FontDialog fontDlg = null;
					try
					{
						IContext utahcontext = GetUtahContext(context, provider);
						if (utahcontext != null)
						{
							fontDlg = new FontDialog(GetFontDialogAdapter(utahcontext, context));
						}
						else
						{
							fontDlg = new FontDialog();
						}
					}
					catch (OutOfMemoryException)
					{
						// OutOfMemoryException is rethrown, while other system exceptions are only
						// logged so the plain dialog can still be shown.
						throw;
					}
					catch (SystemException ex)
					{
						ErrorService.AddMessageToLogFile(this, ex);
					}
					finally
					{
						// Runs after a logged exception too, so fontDlg is never null past this
						// point.
						if (fontDlg == null)
							fontDlg = new FontDialog();
					}

					// A value that is not a Font leaves ResultFont null.
					fontDlg.ResultFont = value as System.Drawing.Font;
					System.Drawing.Font result = null;

					if (edSvc.ShowDialog(fontDlg) == DialogResult.OK)
					{
						// The font is cloned so the returned value stays independent of the dialog
						// disposed just below.
						result = (System.Drawing.Font)fontDlg.ResultFont.Clone();
					}

					fontDlg.Dispose();
					if (result != null)
					{
						return result;
					}
				}
			}

			return value;
		}


		/// <summary>
		/// GetFontDialogAdapter
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
		protected virtual IFontDialogAdapter GetFontDialogAdapter(IContext utahContext, ITypeDescriptorContext context)
		{
			// Default adapter; overrides replace it with one suited to their property.
			return new UtahFontDialogAdapter(utahContext, context.Instance, context.PropertyDescriptor);
		}


		/// <summary>
		/// GetUtahContext
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
		protected IContext GetUtahContext(ITypeDescriptorContext context, IServiceProvider provider)
		{
			// Tries three sources in order: the provider's IContext service, the instance's
			// HmiObject context, then the context of the HMI object on the component's IUtahSite.
			// It returns null when all of them fail.
			IContext utahContext = (provider != null) ? provider.GetService(typeof(IContext)) as IContext : null;

			//fallback
			if (utahContext == null && context != null && context.Instance != null)
			{
				IHmiObject hmiObject = context.Instance as IHmiObject;
				utahContext = (hmiObject != null) ? hmiObject.Context : null;

				if (utahContext == null)
				{
					IComponent component = context.Instance as IComponent;
					if (component != null)
					{
						IUtahSite site = component.Site as IUtahSite;
						if(site != null)
						{
							hmiObject = site.HmiObject;
							utahContext = (hmiObject != null) ? hmiObject.Context : null;
						}
					}
				}
			}
			
			return utahContext;
		}


	}
}
