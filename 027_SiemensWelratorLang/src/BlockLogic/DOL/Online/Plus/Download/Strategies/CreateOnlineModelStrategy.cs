/*
 * Abstract base for strategies that build the online model of a download. Its virtual hooks do
 * nothing by default: PreCreateOnlineModel and CreateOnlineModel return null, and
 * WaitUntilPlcContentIsAvailable returns at once, so subclasses override the ones they need. It
 * holds the model and the pre-create flag for subclasses and carries upload inputs and results in
 * UploadParams. It also offers helpers that explore a folder with a trimmer list and explore the
 * program change list.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
	internal abstract class CreateOnlineModelStrategy : Strategy, IDisposable
	{
		/// <summary>
		/// Model held for subclasses; Dispose releases it only while m_PreCreateCalled is true.
		/// </summary>
		protected IOnlineModel m_OnlineModel;
		protected bool m_PreCreateCalled;

		protected CreateOnlineModelStrategy() { }
		public CreateOnlineModelStrategy( IWorkingContext workingContext ) : base( workingContext ) { }

		public virtual IOnlineModel PreCreateOnlineModel( ILoadConnectionDecorator loadConnection, 
			OmspErrorHandling errorHandling )
		{
			return null;
		}

		public virtual void WaitUntilPlcContentIsAvailable()
		{
		}

		public virtual IOnlineModel CreateOnlineModel( ILoadConnectionDecorator loadConnection, 
			OmspErrorHandling errorHandling )
		{
			return null;
		}

		/// <summary>
		/// Reads the online content into the model of the parameters; a strategy without an
		/// upload of its own reads nothing and reports no error.
		/// </summary>
		internal virtual Error UploadOnlineModel( UploadParams param )
		{
			return new Error();
		}

		/// <summary>
		/// A model whose flag was never set, or was reset by a create, is not disposed here.
		/// </summary>
		public virtual void Dispose()
		{
			if( m_PreCreateCalled && m_OnlineModel != null )
				m_OnlineModel.Dispose();
		}

        /// <summary>
        /// Bundles the inputs of one upload; RidService and returnValue are not set by the
        /// constructor and start null.
        /// </summary>
        internal class UploadParams
        {
            public UploadParams(ClientSession session, IOnlineModel model,
                PLCProgramTrimmerList PLCProgrammAttribs = null, ConfiguredTypesPrefetchTrimmerList configTypesAttribs = null,
                object onlineSession = null,
                IOnlineBlockAccess onlineBlockAccess = null)
            {
                clientSession = session;
                onlineModel = model;
                this.PLCProgrammList = PLCProgrammAttribs;
                configTypesTrimList = configTypesAttribs;
                // The as cast turns null or any object that is not an IOMSConnection into null.
                this.onlineSession = onlineSession as IOMSConnection;
                this.onlineBlockAccess = onlineBlockAccess;
                // Every new instance starts with both features off.
                PlcFeatures = new UploadPlcFeatures();
            }

            public ClientSession clientSession;
            public IOnlineModel onlineModel;
            public PLCProgramTrimmerList PLCProgrammList;
            public ConfiguredTypesPrefetchTrimmerList configTypesTrimList;
            public IOMSConnection onlineSession;
            public IOnlineBlockAccess onlineBlockAccess;
            public UploadPlcFeatures PlcFeatures;
            public IRidService RidService;
            public Error returnValue;
        }

        /// <summary>
        /// Feature switches for an upload, fixed after construction because the setters are
        /// private.
        /// </summary>
        internal class UploadPlcFeatures
        {
            public UploadPlcFeatures()
            {
                IsOnlineTagTableSupported = false;
                IsProgUnitSupported = false;
            }

            public UploadPlcFeatures(bool isOnlineTagTableSupported, bool isProgUnitSupported)
            {
                IsOnlineTagTableSupported = isOnlineTagTableSupported;
                IsProgUnitSupported = isProgUnitSupported;
            }

            public bool IsOnlineTagTableSupported { get; private set; }
            public bool IsProgUnitSupported { get; private set; }
        }

        /// <summary>
        /// Releases the folder guard, explores the RID with the trimmer list and, only when
        /// elements came back, fetches the folder again into the reference. If the explore succeeds
        /// with no elements, the folder stays released and success is returned.
        /// </summary>
        protected Error TrimmedFolderUpload(ClientSession clientSession, ref GuardedObject folder, uint[] trimmerList, uint rid)
        {
            Object[] elements = null;
            Object parentFolder = null;
            int count = -1;
            folder.ReleaseGuard();
            // The argument compared with OmsDefines.PlcProgramId is true only when the explored
            // RID is that ID.
            Error err = clientSession.Explore(new Rid(rid), new Aid(), true, null, trimmerList, ref elements, ref count, false, OmsDefines.PlcProgramId == rid, false, ref parentFolder);
            if (err.Succeeded)
            {
                if (elements != null)
                {
                    err = clientSession.ProxyObjectRoot.GetObjectFromID(rid, ref folder);
                    if (err.Failed)
                    {
                        folder.ReleaseGuard();
                        return err;
                    }
                }
            }
            else
            {
                folder.ReleaseGuard();
                return err;
            }
            return err;
        }

		/// <summary>
		/// Explores the program change list and maps code -12 to OMS_OK. The final error is stored
		/// in param.returnValue as well as returned, and the explored object itself is discarded.
		/// </summary>
		protected Error UploadOnlinePlcProgramChange(UploadParams param)
        {
            Object plcProgramChange = new Object();
            Error err = PlcProgramChangeUpload(param.clientSession, ref plcProgramChange);
            if ((int)err.Code == -12)
            {
                err = new Error(ErrorCode.OMS_OK);//If the item is not found this is NOT an error. 
            }

            param.returnValue = err;

            return err;
        }

		/// <summary>
		/// Explores RID 56 without recursion and without base types, filling plcProgramChange by
		/// reference.
		/// </summary>
		private Error PlcProgramChangeUpload(ClientSession clientSession, ref Object plcProgramChange)
        {
            Rid prefetchListRoot = new Rid(56);
            int count = -1;
            bool bExploreRecursive = false;
            bool bExploreBaseType = false;
            return clientSession.Explore(prefetchListRoot, bExploreRecursive, bExploreBaseType, ref plcProgramChange, ref count);
        }
    }
}
