using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;


namespace Siemens.Welrator.Hmi.Utah.Transfer
// ReSharper restore once CheckNamespace
{

    /// <summary>
    /// Shows a progress dialog during its lifetime
    /// </summary>
    public class WaitProgressHelper : IDisposable
    {
        private readonly string dialogTitle = string.Empty;
        private readonly string dialogText = string.Empty;

        private readonly IProgressDialogService progressService;

        private readonly IContext Context;
        private IProgressDialog progressDialog;
        private bool bProgressOpen;
        private const string PROGRESS_DIALOG_NAME = "TransferProgress";

        public WaitProgressHelper(IContext context, string dialogTile, string dialogText)
        {
            Context = context;

            // The service is looked up only when a context is given.
            if (Context != null)
            {
                // during run of unit tests we do not have a context, so we do not get a progress service, so this attribute is needed
                progressService = Context.GetService(typeof (IProgressDialogService)) as IProgressDialogService;
            }

            dialogTitle = dialogTile;
            this.dialogText = dialogText;

            InitializeWaitProgress(dialogTile, dialogText);
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (progressService != null)
            {
                // Closes by the shared name, so this also closes any other dialog created under
                // it.
                progressService.Close(PROGRESS_DIALOG_NAME);
            }
        }

        #endregion

        private void InitializeWaitProgress(string sTitle, string sText)
        {
            if (!bProgressOpen && progressService != null)
            {
                progressDialog = progressService.Create(PROGRESS_DIALOG_NAME, sTitle);
                progressDialog.AllowCancel = false;
                progressDialog.CurrentActivity = sText;
                // Cancel is disabled, but the handler still closes the dialog if the service
                // raises the event.
                progressDialog.OnCancel += OnCancel;

                // Minus one is passed as the step count, and progress is set to zero with the
                // activity text.
                progressService.Init(PROGRESS_DIALOG_NAME, -1);
                progressService.Update(PROGRESS_DIALOG_NAME, 0, sText);
            }
            // Marked open even when no service exists, so a later call never tries to create the
            // dialog.
            bProgressOpen = true;
        }

        private void OnCancel(object sender, CancelEventArgs e)
        {
            if (bProgressOpen)
            {
                bProgressOpen = false;
                if (progressService != null)
                {
                    progressService.Close(PROGRESS_DIALOG_NAME);
                }
            }
        }
    }
}
