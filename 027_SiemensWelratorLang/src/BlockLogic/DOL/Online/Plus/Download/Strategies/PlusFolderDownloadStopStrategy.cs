/*
 * Performs the folder download for the stop case: it clears the engineering-system consistency
 * flag, writes program attributes and change counters, and downloads the configured-types folder
 * and then the program folder. It finishes by marking the program consistent again and reporting
 * the loaded items. DoDownload acquires the two guarded folders into the inherited fields
 * m_guardedConfigTypesFolder and m_guardedPlcProgramFolder. Every helper here reads those fields,
 * so the helpers are only valid while DoDownload holds them. Each step returns a bool, and the
 * first false ends the download.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainObject.Utilities;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Library.SystemLibrary.TIA.Internal;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Online.Service;
using Siemens.Welrator.Platform.Base.Library;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Resources;
using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    /// <summary>
    /// OMSPlus DownloadStrategyPLC for download object stop.
    /// </summary>
    public class PlusFolderDownloadStopStrategy : PlusFolderDownloadStrategy
    {
        internal PlusFolderDownloadStopStrategy( IPlusLoadContext plusLoadContext ) : base( plusLoadContext ) { }

        /// <summary>
        /// Returns true with no PLC access when there is nothing to load, and false as soon as any
        /// step or the pending-request wait fails. The id argument is not read in this body.
        /// </summary>
        public override bool DoDownload( int id )
        {
            var result = true;
            // For example, if every item is StopDownload or None, the count is 0 and the method
            // returns before the try, so no guard is acquired.
            if ( LoadContextData.DownloadItems.Values.Where( obj => obj.Action != PlusDownloadAction.StopDownload && obj.Action != PlusDownloadAction.None ).Count() == 0 )
            {
                return result;
            }

            try
            {
                // Both folder guards are fetched before any change, because the finally block
                // releases and disposes whichever of them was set.
                var ret = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID( 537u, ref m_guardedConfigTypesFolder );
                // Returning here still runs the finally block below.
                if ( ret.Failed )
                {
                    return false;
                }

                ret = LoadContext.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID( 3u, ref m_guardedPlcProgramFolder );
                if ( ret.Failed )
                {
                    return false;
                }

                /* { Start } Partial consistend device program download */
                if ( OmsPlusBlockUtilitiesLoad.GetESConsistent( m_guardedPlcProgramFolder.ObjectGuarded ) )
                {
                    result = SetResetESConsistent( OmsPlusBlockUtilities2.ChangeOperation.TrustAll, false );
                    if ( !result )
                    {
                        return result;
                    }
                }

                /*{ Start } Compatibility Versioning */
                SetCompatibilityVersionToLoadConditionService();
                /*{ Finish } Compatibility Versioning */

                result = SetChangeCounterValues();
                if ( !result )
                {
                    return result;
                }

                result = SetPLCProgramAttributes();
                if ( !result )
                {
                    return result;
                }

                result = SetESVersion();
                if ( !result )
                {
                    return result;
                }

                // Only the configured-types folder request is created here, ahead of the program
                // folder one. Neither call waits for completion, so both requests are pending
                // together until the loop below.
                result = DownloadConfiguredTypesFolder();
                if ( !result )
                {
                    return result;
                }

                result = DownloadProgramFolder();
                if ( !result )
                {
                    return result;
                }

                // Waits in slices of 1000. If the progress abort check returns false between
                // slices, all pending requests are cancelled and the download reports failure.
                while ( !PendingRequestManager.WaitForPendingRequests( 1000 ) )
                {
                    if ( !UpdateProgressStateAbortCheck() )
                    {
                        PendingRequestManager.AbortPendingRequests();

                        return false;
                    }
                }

                // Finishing the wait only means the requests are done. Succeeded tells whether
                // they all worked.
                result = PendingRequestManager.Succeeded;
                if ( !result )
                {
                    return result;
                }

                // Unlike the earlier clear, this reset is not conditional on the folder having
                // been flagged consistent at the start.
                result = SetResetESConsistent( OmsPlusBlockUtilities2.ChangeOperation.TrustAll, true );
                if ( !result )
                {
                    return result;
                }

                /* { Finish } Partial consistend device program download */

                foreach ( var downloadItem in LoadContextData.DownloadItems.Values )
                {
                    // Every download item is stamped, including those with StopDownload or None
                    // actions.
                    SetLastDownloadTimestamp( downloadItem );
                }

                // Only items that are relevant for feedback and were created, replaced or updated
                // are reported.
                var feedbackItems = LoadContextData.DownloadItems.Values.Where( obj => ( IsFeedbackRelevantItem( obj )
                     && ( obj.Action == PlusDownloadAction.Create
                       || obj.Action == PlusDownloadAction.Replace
                       || obj.Action == PlusDownloadAction.Update ) ) ).ToList();

                // The list is sorted once, so the feedback message and the audit log see the items
                // in the same RID order.
                feedbackItems.Sort( new OnlineRidComparer( LoadContext.RidService ) );
                FeedBackMessage( feedbackItems, "S7BlockSuccessfulLoaded" );

                // AuditLog
                var AuditLogger = new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.AuditLogger( m_WorkingContext );
                AuditLogger.LogDownloadObjects( LoadContext, feedbackItems, null );
            }
            finally
            {
                // This also runs on the early returns, so a guard that was not set is skipped.
                m_guardedConfigTypesFolder?.ReleaseGuard();
                m_guardedConfigTypesFolder?.Dispose();
                m_guardedConfigTypesFolder = null;

                m_guardedPlcProgramFolder?.ReleaseGuard();
                m_guardedPlcProgramFolder?.Dispose();
                m_guardedPlcProgramFolder = null;
            }
            return result;
        }

        /// <summary>
        /// Queues a download request for the program folder, passing the folder object, 0 and its
        /// parent's RID. A null request or a failed invoke returns false. On failure every pending
        /// request is aborted, including the configured-types one queued just before.
        /// </summary>
        internal override bool DownloadProgramFolder()
        {
            var error = new Error();

            var request = PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
            if ( request == null )
            {
                return false;
            }

            error = request.InvokeRequest( m_guardedPlcProgramFolder.ObjectGuarded, 0, m_guardedPlcProgramFolder.ObjectGuarded.Parent.RID );
            if ( error.Failed )
            {
                PendingRequestManager.AbortPendingRequests();

                return false;
            }

            return error.Succeeded;
        }

        /// <summary>
        /// Same request pattern as DownloadProgramFolder, but for the configured-types folder, and
        /// failures are reported to the user here.
        /// </summary>
        internal override bool DownloadConfiguredTypesFolder()
        {
            var error = new Error();

            var request = PendingRequestManager.CreatePendingRequest<PendingRequestDownloadObject>();
            if ( request == null )
            {
                return false;
            }

            error = request.InvokeRequest( m_guardedConfigTypesFolder.ObjectGuarded, 0, m_guardedConfigTypesFolder.ObjectGuarded.Parent.RID );
            if ( error.Failed )
            {
                // Error code -23 is logged as the BL_PLCMEMORY_FULL feedback message. Every other
                // failure goes to the generic error display.
                if ( error.CodeNumber == -23 )
                {
                    Automation.CommonServices.MessageCellParameters messageCellParameters = null;
                    LoadContext.OmsErrorHandling.FeedbackContext.Log( "FeedbackBlocklogic", "BL_PLCMEMORY_FULL", DisplayStrategy.DetailFromCategory, messageCellParameters, null, LoadContext.ParentMessageCell );
                }
                else
                {
                    LoadContext.OmsErrorHandling.ShowError( error, null, true );
                }

                PendingRequestManager.AbortPendingRequests();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the culture first and the last-modified value second. It stops at the first
        /// failure, so a culture failure leaves last-modified unwritten.
        /// </summary>
        internal virtual bool SetPLCProgramAttributes()
        {
            if ( !SetPlcCulture() )
            {
                return false;
            }

            if ( !SetPlcProgramLastModified() )
            {
                return false;
            }

            return true;
        }
        internal new bool SetPlcCulture()
        {
            var cultureDownloadProvider = LoadContextData.CultureDownloadProvider;
            // Turns the provider's Error into a bool, which is true unless the write reported
            // Failed.
            return !cultureDownloadProvider.SetPLCProgramCultureAttribute( LoadContext.LoadConnection.ClientSession, m_guardedPlcProgramFolder ).Failed;
        }

        /// <summary>
        /// Writes the download timestamp, converted to PLC time, into the program folder variable
        /// with the Aid shown. The Value wrapper is disposed by the using block after the write.
        /// </summary>
        internal override bool SetPlcProgramLastModified()
        {
            using ( var var = new Siemens.Automation.OMSPlus.Managed.Value() )
            {
                ulong val = 0;
                // The guard checks LoadContext, but the value comes from LoadContextData. When
                // either checked object is null, 0 is written.
                if ( LoadContext != null && LoadContext.InternalFeatureSet != null )
                {
                    val = LoadContextData.DownloadTimestamp.ConvertESToPLCTime();
                }

                var error = var.SetValue( val );
                if ( error.Failed )
                    return false;

                error = m_guardedPlcProgramFolder.ObjectGuarded.SetVariable( new Aid( 2453u ), var );
                if ( error.Failed )
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Starts from the remote change counter read with one Aid. For a unit download that is not
        /// DownloadDataBlockGoOnline, and whose DB was changed outside the download scope, it uses
        /// the counter read with the second Aid instead. It then adds this strategy's change marker
        /// and writes the sum into both arguments. For example, a base counter of 100 gives 100
        /// plus FolderChange.
        /// </summary>
        internal override bool SetChangeCounterValues()
        {
            ulong ulCC4DbPlc = OmsPlusBlockUtilities.GetChangeCounterRemote( LoadContext.LoadConnection.ClientSession, 8187u );
            ulong ulCC4DbSet = ulCC4DbPlc;

            if ( LoadContextData.UnitLoadContext.IsUnitDownload && LoadContextData.Command != PlusDownloadCommand.DownloadDataBlockGoOnline )
            {
                if ( DbModifiedByWritDblIsOutsideOfDownloadScope() )
                {
                    ulCC4DbSet = OmsPlusBlockUtilities.GetChangeCounterRemote( LoadContext.LoadConnection.ClientSession, 8188u );
                }
            }

            ulong ulCC4Marker = GetProgramChangeValueOfCurrentDownload();
            ulong ulCC4PlcSet = ulCC4DbSet + ulCC4Marker;

            return SetChangeCounterInPlcProgramChangeObject( ulCC4PlcSet, ulCC4PlcSet );
        }
    }
}
