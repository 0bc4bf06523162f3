/*
 * Lets a string property be edited as a folder path through the standard folder browser dialog,
 * opened modally. An empty value starts the dialog in the user's documents folder. A confirmed
 * choice becomes the result and is also kept in the base editor's newValue; a cancel returns the
 * original value. MainWindow looks up the workbench frame through the application's snap-in
 * context.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;

using Siemens.Welrator.Hmi.Utah.Framework;

using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.Base.TypeConverters;

using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

#region CLASSES
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class UIFolderBrowserEditor : HmiUITypeEditor
    {
        public UIFolderBrowserEditor()
        {
            EditStyle = UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            SetContext(context, provider);

            newValue = value;
            string resultValue = "";

            // Only an empty string is replaced; a null or non-string value reaches the dialog as
            // null.
            if (newValue as string == "")
            {
                newValue = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            }
            // With no provider the dialog is skipped and an empty string is returned, not the
            // original value.
            if (provider != null)
            {
                IntPtr hWnd = IntPtr.Zero;
                Form form = Form.ActiveForm;
                if (form != null)
                {
                    hWnd = form.Handle;
                }
                else
                {
                    IWin32Window window = MainWindow;
                    if (window != null) hWnd = window.Handle;
                }

                using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
                {
                    folderDialog.SelectedPath = newValue as string;
                    DialogResult dialogResult = folderDialog.ShowDialog();
                    // Cancel returns the original value as a string, or null if it was not a
                    // string.
                    if (dialogResult == DialogResult.OK)
                    {
                        resultValue = folderDialog.SelectedPath;
                        newValue = resultValue;
                    }
                    else
                        resultValue = value as string;

                }
            }
            return resultValue;
        }

        private IWin32Window MainWindow
        {
            get
            {
                IWin32Window window = null;

                // Returns null when there is no snap-in context or the context offers no
                // IWorkbenchFrame.
                if (null != UtahApplication.SnapinContext)
                {
                    IWorkbenchFrame frame = UtahApplication.SnapinContext.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
                    if (null != frame)
                    {
                        window = frame.MainWindow;
                    }
                }

                return window;
            }
        }
    }
}
#endregion
