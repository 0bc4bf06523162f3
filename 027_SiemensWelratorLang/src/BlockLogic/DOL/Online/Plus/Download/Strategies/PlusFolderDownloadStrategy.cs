/*
 * Abstract base for folder download strategies. Subclasses supply the program-folder and
 * configured-types-folder download steps. This class sets or clears the consistency flag on the
 * session and the guarded program folder, and reports FolderChange as the change value for the
 * download.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Library.SystemLibrary.TIA.Internal;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    /// <summary>
    /// OMSPlus DownloadStrategyPLC for download object Folders.
    /// </summary>
    public abstract class PlusFolderDownloadStrategy : PlusDownloadPLCStrategy
    {
        internal PlusFolderDownloadStrategy( IPlusLoadContext plusLoadContext ) : base( plusLoadContext ) { }

        internal abstract bool DownloadProgramFolder();

        internal abstract bool DownloadConfiguredTypesFolder();

        /// <summary>
        /// TrustOnline writes only the session flag, Ignore only the program folder flag, and
        /// TrustAll both, session first. Any other value writes nothing. A failure shows the error
        /// and returns false, so under TrustAll a session failure leaves the folder untouched. The
        /// folder path needs m_guardedPlcProgramFolder to be already acquired.
        /// </summary>
        internal virtual bool SetResetESConsistent( OmsPlusBlockUtilities2.ChangeOperation setTo, bool consistent )
        {
            var ret = new Error();

            var pPlcES = LoadContext.LoadConnection.ClientSession;

            if ( setTo == OmsPlusBlockUtilities2.ChangeOperation.TrustOnline || setTo == OmsPlusBlockUtilities2.ChangeOperation.TrustAll )
            {
                ret = OmsPlusBlockUtilities.SetESConsistent( pPlcES, consistent );
                if ( !ret.Succeeded )
                {
                    LoadContext.OmsErrorHandling.ShowError( ret, null, true );

                    return false;
                }
            }

            if ( setTo == OmsPlusBlockUtilities2.ChangeOperation.Ignore || setTo == OmsPlusBlockUtilities2.ChangeOperation.TrustAll )
            {
                ret = OmsPlusBlockUtilities.SetESConsistent( ref m_guardedPlcProgramFolder, consistent );
                if ( !ret.Succeeded )
                {
                    LoadContext.OmsErrorHandling.ShowError( ret, null, true );

                    return false;
                }
            }
            return ret.Succeeded;
        }

        /// <summary>
        /// SetChangeCounterValues adds this marker to the DB change counter before writing it to
        /// the PLC.
        /// </summary>
        internal override ulong GetProgramChangeValueOfCurrentDownload()
        {
            return ( ulong ) PlusDownloadPLCStrategy.ProgramChangeCounter.FolderChange;
        }
    }
}
