/*
 * Writes the download timestamp to the PLC program folder on the target, counts a program-change
 * value from the planned download actions, and ends remote request transactions by aborting or
 * committing them. Both transaction helpers poll the request manager once per second until every
 * sent request has finished, and they stop early when the progress check reports a cancel. Errors
 * are shown through the load context's error handling, with an extra disconnection message when
 * the error means the connection was lost. Timestamp writing reads LoadContextData and the guarded
 * PLC program folder held by the base strategy, so both must be set before it runs.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.DomainServices.Messaging;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;

using LOD               = Siemens.Welrator.Lang.Load;
using BlockLogicDOL     = Siemens.Welrator.Lang.BlockLogic.DOL;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    /// <summary>
    /// Strategy to execute the delta download of Plus projects
    /// </summary>
    public abstract class PlusDeltaDownloadStrategy : PlusDownloadPLCStrategy
    {
        #region Constructors

        /// <summary>
        /// Only hands the load context to the base strategy, which sets up the shared load state.
        /// </summary>
        internal PlusDeltaDownloadStrategy(IPlusLoadContext plusLoadContext)
            : base(plusLoadContext)
        {
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Performs a delta download to the Plus target. 
        /// </summary>
        /// <returns>True if the download succeeded, false otherwise</returns>
        public override bool DoDownload(int id)
        {
            throw new NotImplementedException("not implemented");
        }

        internal virtual bool DeleteConfiguredTypes()
        {
            throw new NotImplementedException("not implemented");
        }

        internal virtual bool DeleteBlocks()
        {
            throw new NotImplementedException("not implemented");
        }

        internal virtual bool DeleteEvents()
        {
            throw new NotImplementedException("not implemented");
        }

        internal virtual bool DownloadConfiguredTypes()
        {
            throw new NotImplementedException("not implemented");
        }

        internal virtual bool DownloadBlocks()
        {
            throw new NotImplementedException("not implemented");
        }

        internal virtual bool DownloadEvents()
        {
            throw new NotImplementedException("not implemented");
        }

        /// <summary>
        /// Wraps the download timestamp, converted to PLC time, in an OMS value and writes it as
        /// attribute 2453 of the guarded PLC program folder; returns false as soon as building the
        /// value or the remote write fails, and true otherwise.
        /// </summary>
        internal override bool SetPlcProgramLastModified()
        {
            // The using block disposes the OMS value once the remote write has returned.
            using (Siemens.Automation.OMSPlus.Managed.Value omsTimeStampValue = new Siemens.Automation.OMSPlus.Managed.Value())
            {
                Error omsError;

                // Stays 0 when there is no load context or no internal feature set, so in that
                // case 0 is what gets written.
                ulong downloadTimestamp = 0;

                if (this.LoadContext != null && this.LoadContext.InternalFeatureSet is not null)
                {
                    downloadTimestamp = LoadContextData.DownloadTimestamp.ConvertESToPLCTime();
                }

                omsError = omsTimeStampValue.SetValue(downloadTimestamp);
                if (omsError.Failed)
                    return false;

                int timeoutMilliseconds = -1; // no timeout
                // The timeout is passed by ref, so the remote call may change the local variable.
                omsError = this.LoadContext.LoadConnection.ClientSession.SetVariableRemote(this.m_guardedPlcProgramFolder.ObjectGuarded.RID,
                    new Siemens.Automation.OMSPlus.Managed.Aid(2453u),
                    omsTimeStampValue,
                    1,
                    ref timeoutMilliseconds);
                if (omsError.Failed)
                    return false;
            }

            return true;
        }

        internal virtual bool DownloadPlcProgramChange()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Adds 1 for each item whose action is DownloadOnly, Both or Update, and 2 for each
        /// DeleteEvents item; all other actions add nothing. For example DownloadOnly, Update and
        /// DeleteEvents give 1 + 1 + 2 = 4, and an empty item list gives 0.
        /// </summary>
        internal override ulong GetProgramChangeValueOfCurrentDownload()
        {
            ulong programChangeValue = 0;

            foreach (Siemens.Welrator.PlcLanguages.BlockLogic.IPlusDownloadItem item in LoadContextData.DownloadItems.Values)
            {
                if (item.Action == Siemens.Welrator.PlcLanguages.BlockLogic.PlusDownloadAction.DownloadOnly ||
                    item.Action == Siemens.Welrator.PlcLanguages.BlockLogic.PlusDownloadAction.Both ||
                    item.Action == Siemens.Welrator.PlcLanguages.BlockLogic.PlusDownloadAction.Update)
                {
                    programChangeValue++;
                }
                if (item.Action == Siemens.Welrator.PlcLanguages.BlockLogic.PlusDownloadAction.DeleteEvents)
                {
                    programChangeValue = programChangeValue + 2;
                }
            }
            return programChangeValue;
        }

        /// <summary>
        /// Shows the error first, then aborts the transaction and waits for its requests. A null
        /// transaction only gets the message. When the user cancels while waiting, pending requests
        /// are aborted and no error report is shown.
        /// </summary>
        internal void AbortTransaction(PendingRequestTransaction transaction, Error error, PendingRequestManager requestManager)
        {
            Siemens.Automation.CommonServices.IMessageCell omsErrorMessage =
                this.LoadContext.OmsErrorHandling.ShowError(error, this.PendingRequestManager?.m_LastError?.Result.ResponseExtension);

            if (omsErrorMessage != null)
            {
                // The extra disconnection message is only added when ShowError actually produced a
                // message cell, so it can be attached to it.
                if (error.Code == OmsError.OMS_ERROR_REMOTE_CONNECTION_LOST || error.GenericCode == GenericErrorCode.FIELD_CONNECTION_LOST || error.GenericCode == GenericErrorCode.DEVICE_CONNECTION_LOST)
                {
                    LoadContext.OmsErrorHandling.ShowExtendedErrorMessage("BL_Disconnected_DLiR", null, omsErrorMessage);
                }
            }

            if (transaction == null)
            {
                return;
            }

            transaction.Abort();

            // Wait until all already sent requests are finished.
            while (!requestManager.WaitForPendingRequests(1000 /* ms */))
            {
                if (!UpdateProgressStateAbortCheck())
                {
                    requestManager.AbortPendingRequests();
                    return;
                }
            }

            // The error report is built from the transaction's error response, which is disposed
            // here afterwards.
            Siemens.Automation.OMSPlus.Managed.Object errorResponse = transaction.ErrorResponse;
            LoadContext.OmsErrorHandling.ShowErrorReport(errorResponse, this.LoadContext.WorkingContext, this.LoadContext.LoadConnection.OfflineTarget);
            errorResponse?.Dispose();
        }

        /// <summary>
        /// Commits, waits for all sent requests like AbortTransaction, and decides success from
        /// requestManager.Succeeded rather than from the commit's own error; returns false after a
        /// cancel or a failure.
        /// </summary>
        internal bool CommitTransaction(PendingRequestTransaction transaction, PendingRequestManager requestManager)
        {
            Error omsError = transaction.Commit();

            // Wait until all already sent requests are finished.
            while (!requestManager.WaitForPendingRequests(1000 /* ms */))
            {
                if (!UpdateProgressStateAbortCheck())
                {
                    requestManager.AbortPendingRequests();
                    return false;
                }
            }
            if (requestManager.Succeeded)
            {
                return true;
            }

            // On failure the error returned by Commit is shown, even if a later request is what
            // failed.
            Siemens.Automation.CommonServices.IMessageCell omsErrorMessage =
                this.LoadContext.OmsErrorHandling.ShowError(omsError, null);

            if (omsErrorMessage != null)
            {
                if (omsError.Code == OmsError.OMS_ERROR_REMOTE_CONNECTION_LOST || omsError.GenericCode == GenericErrorCode.FIELD_CONNECTION_LOST || omsError.GenericCode == GenericErrorCode.DEVICE_CONNECTION_LOST)
                {
                    LoadContext.OmsErrorHandling.ShowExtendedErrorMessage("BL_Disconnected_Transaction", null, omsErrorMessage);
                }
            }

            return false;
        }

        #endregion
    }
}
