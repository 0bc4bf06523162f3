/*
 * Picks the version-specific upload and download transformator classes for a controller and builds
 * the load contexts they run against. The ASOM version comes from MddAsomMapper, which splits the
 * MDD integer "AsModelIdentifier" into bit fields and maps them to an AsomVersion; each factory
 * method then switches on that version to construct the matching ASOM_vNN type.
 * GetOfflineLoadContext chains the private helpers in a fixed order: it opens an OMS client
 * session through OfflineLoadConnection, wires MDD service, rid service, command, message path
 * factory and load data into a PlusLoadContext in GetLoadContext, then fills the download item
 * list in CreateTestDownloadItems. If any step fails, the connection is disposed and null is
 * returned. The small nested classes supply just the members of ILoadConnection, ICommand,
 * IMessagePathFactory and ILoadData that this flow reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.OOC.Extensions;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RequiredServices.Plus.Paom;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.Lang.OOC;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Util.BL;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Versioning;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
using Siemens.Automation.OnlineAccess;
using Siemens.Welrator.Lang.LoadableAccess;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.Library.SystemLibrary.Internal;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.OOC.Native;

using Siemens.Welrator.Lang.Online.Adapters;
using Siemens.Welrator.Lang.Online.Adapters.Connectivity.CardReaders;
using Siemens.Welrator.Lang.Online.Adapters.Connectivity.Oms;

using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject.ObjectFrameLegacy.Extensions;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using PlcContentProviders = Siemens.Welrator.Lang.Loader.PlcContent.Providers;
using IConnectionService = Siemens.Welrator.Lang.Online.RequiredServices.IConnectionService;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online
{
    /// <summary>
    /// Factory class for transformator objects.
    /// </summary>
    /// <copydoc docregion="Class_Description" />
    internal class TransformatorFactory
    {
        #region Constructors
        /// <summary>
        /// Private ctor to avoid instantiation.
        /// </summary>
        private TransformatorFactory()
        {
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// Gets a transformator object for downloading blocks.
        /// </summary>
        /// <param name="loadContext"> The load context having access to the mdd service object. </param>
        /// <returns> A transformator object based on the mdd version. </returns>
        internal static IPlusDownloadAbstractTransformatorPrivate GetDownloadTransformator(IPlusLoadContext loadContext)
        {
            // Both the context and its data are checked because the MDD service is read from
            // LoadContextData. A missing context gives null, but a present context whose
            // MddService is null still gets past this test.
            if (loadContext == null || loadContext.LoadContextData == null)
            {
                return null;
            }

            // GetAsomVersion returns None for a null MDD service or an unreadable identifier, and
            // None ends in the default branch below. So those cases throw
            // InvalidOperationException rather than return null. Identifiers whose bit fields have
            // no mapping throw NotSupportedException inside the mapper, before this switch is
            // reached.
            var version = MddAsomMapper.GetAsomVersion(loadContext.LoadContextData.MddService);
            // Each enum member V1 to V12 has exactly one download transformator type, and each is
            // built with the same load context. A new ASOM version needs a case here, in both
            // upload overloads, and a mapping in MddAsomMapper.
            switch (version)
            {
                case MddAsomMapper.AsomVersion.V1:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V2:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V3:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V4:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V5:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V6:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V7:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V8:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.Transformator(loadContext);
                
                case MddAsomMapper.AsomVersion.V9:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V10:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V11:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V12:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12.Transformator(loadContext);

                // None, and any member with no case such as V13, lands here.
                default:
                    throw new InvalidOperationException("No valid ASOM version found for this target.");
            }
        }

        /// <summary>
        /// Gets a transformator object for uploading blocks.
        /// </summary>
        /// <param name="mddService"> The mdd service object. </param>
        /// <param name="clientSession"> The client session object. </param>
        /// <param name="offlineTarget"> The offline target CoreObject. </param>
        /// <returns> A transformator object. </returns>
        public static IPlusTransformatorPrivate GetTransformator(
            IMDDService mddService, 
            ClientSession clientSession, 
            ICoreObject offlineTarget)
        {
            // Only a null MDD service returns null. The offline target and client session are
            // passed on without a check.
            if (mddService == null)
            {
                return null;
            }

            // A fresh load context is built around the offline target, so this overload does not
            // need an existing one. LoadContextData is created first because the MDD service is
            // stored on it, and the cast is needed because MddService is set through the concrete
            // PlusLoadContextData.
            IPlusLoadContext loadContext = new PlusLoadContext(offlineTarget, CoreExtensionFacade.Instance, IecplUtilitiesFacade.Instance);
            loadContext.LoadContextData = new PlusLoadContextData(loadContext);
            ((PlusLoadContextData)loadContext.LoadContextData).MddService = mddService;
            // The rid service is resolved from the offline target itself, unlike GetLoadContext,
            // which resolves it from the target's feature set provider.
            loadContext.RidService = new RidServiceFactory().GetRidService(offlineTarget);

            // Dispatch follows the same rules as the download method: None throws
            // InvalidOperationException and unmapped identifiers throw NotSupportedException from
            // the mapper.
            var version = MddAsomMapper.GetAsomVersion(mddService);
            // Upload transformators in this overload also receive the client session, in addition
            // to the load context assembled above.
            switch (version)
            {
                case MddAsomMapper.AsomVersion.V1:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01.Transformator(clientSession, loadContext);

                case MddAsomMapper.AsomVersion.V2:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.Transformator(clientSession, loadContext);

                case MddAsomMapper.AsomVersion.V3:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03.Transformator(clientSession, loadContext);

                case MddAsomMapper.AsomVersion.V4:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.Transformator(clientSession, loadContext);

                case MddAsomMapper.AsomVersion.V5:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.Transformator(clientSession, loadContext);

                case MddAsomMapper.AsomVersion.V6:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v06.Transformator(clientSession, loadContext);

                case MddAsomMapper.AsomVersion.V7:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07.Transformator(clientSession, loadContext);

                case MddAsomMapper.AsomVersion.V8:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08.Transformator(clientSession, loadContext);

                case MddAsomMapper.AsomVersion.V9:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09.Transformator(clientSession, loadContext);

                case MddAsomMapper.AsomVersion.V10:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10.Transformator(clientSession, loadContext);

                case MddAsomMapper.AsomVersion.V11:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v11.Transformator(clientSession, loadContext);

                case MddAsomMapper.AsomVersion.V12:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v12.Transformator(clientSession, loadContext);

                default:
                    throw new InvalidOperationException("No valid ASOM version found for this target.");
            }
        }

        /// <summary>
        /// Gets a transformator object.
        /// </summary>
        /// <param name="loadContext"> The load context object. </param>
        /// <returns> A transformtor object. </returns>
        public static IPlusTransformatorPrivate GetTransformator(IPlusLoadContext loadContext)
        {
            // This overload reads LoadContextData.MddService directly, so the caller must pass a
            // context whose LoadContextData is set. Only a null MDD service gives null.
            if (loadContext.LoadContextData.MddService == null)
            {
                return null;
            }

            // The mapping and the failure cases are the same as in the other overload, but here
            // each transformator is built from the load context alone, without a client session.
            var version = MddAsomMapper.GetAsomVersion(loadContext.LoadContextData.MddService);
            switch (version)
            {
                case MddAsomMapper.AsomVersion.V1:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V2:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V3:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V4:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V5:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V6:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v06.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V7:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V8:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V9:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V10:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v10.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V11:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v11.Transformator(loadContext);

                case MddAsomMapper.AsomVersion.V12:
                    return new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v12.Transformator(loadContext);

                default:
                    throw new InvalidOperationException("No valid ASOM version found for this target.");
            }
        }


        /// <summary>
        /// Gets a transformator object.
        /// </summary>
        /// <param name="connection"> The connection object. </param>
        /// <param name="target"> The target object. </param>
        /// <returns> A transformator object. </returns>
        public static Siemens.Welrator.Lang.BlockLogic.DOL.Online.Classic.Transform.Transformator GetTransformator(ISPS7Connection connection, ICoreObject target)
        {
            // With a connection, any target is accepted, even null. Without one, only a non-null
            // target of the CardReaderSlotData type passes. The first clause catches the null
            // target before IsTypeOf would be called on it.
            if ((connection == null && target == null) || (connection == null && !target.IsTypeOf(CardReaderSlotData.FullName)))
            {
                return null;
            }
            
            // The classic transformator does not depend on the ASOM version, so no MddAsomMapper
            // lookup is done here.
            return new Siemens.Welrator.Lang.BlockLogic.DOL.Online.Classic.Transform.Transformator(connection, target);
        }

        /// <summary>
        /// Gets a load context.
        /// </summary>
        /// <param name="offlineTarget">The offline target.</param>
        /// <param name="cardReaderSlot">The card reader slot.</param>
        /// <param name="plcContentFactory">Optional plc content factory.</param>
        /// <returns>A load context.</returns>
        public static IPlusLoadContext GetOfflineLoadContext(ICoreObject offlineTarget, ICoreObject cardReaderSlot = null, VelvoTroContentFactory plcContentFactory = null)
        {
            // Building the connection already starts an OMS client and opens a session, so it
            // holds resources from this line on. When cardReaderSlot is null, the connection uses
            // offlineTarget as its slot.
            ILoadConnection loadConnection = new OfflineLoadConnection(offlineTarget, cardReaderSlot);
            // GetLoadContext returns null for a classic PLC, a missing MDD service factory, a null
            // MDD service or a null rid service.
            IPlusLoadContext loadContext = GetLoadContext(offlineTarget, loadConnection);

            // The optional content factory is set before the download items are built, so it is
            // already in place when CreateTestDownloadItems runs its strategies.
            if (loadContext != null && plcContentFactory != null)
            {
                loadContext.PlcContentFactory = plcContentFactory;
            }

            // On either failure the connection opened above is disposed here, because nothing else
            // holds it once null is returned. The cast is needed because OfflineLoadConnection
            // implements IDisposable explicitly.
            if (loadContext == null || !CreateTestDownloadItems(loadContext))
            {
                ((IDisposable)loadConnection).Dispose();
                return null;
            }

            // On success the connection is not disposed here and stays reachable through the
            // context's load connection decorator.
            return loadContext;
        }

        /// <summary>
        /// Builds a load context for tag table access on an online target. It connects through
        /// OnlineLoadConnection, wraps that connection in a tag table decorator and builds a tag
        /// table context with its own context data. Unlike GetOfflineLoadContext, it creates no
        /// download items and makes no null checks on its way.
        /// </summary>
        public static IPlusLoadContext GetOnlineTagTableLoadContext(ICoreObject onlineTarget)
        {
            // The constructor attempts the OMS connection at once. If the attempt fails, the
            // connection's ClientSession stays null and the context is still returned.
            ILoadConnection loadConnection = new OnlineLoadConnection(onlineTarget);

            // The target's context is cast to IDlc to reach the working context and the DlcManager
            // used below.
            var dlc = (IDlc)onlineTarget.Context;
            var onlineTargetLoadConnection = new PlusOnlineTagTableLoadConnectionDecorator(onlineTarget, loadConnection);
            // A target without VELVOTROInfo yields a null feature set provider, which is passed on to
            // the rid service factory unchanged.
            var featureSetProvider = ((VELVOTROInfo)onlineTarget.GetTargetInfo())?.FeatureSetProvider;
            var ridService = new RidServiceFactory().GetRidService(featureSetProvider);

            // The tag table context receives the decorated connection, not the raw one, together
            // with the feature set provider and the rid service resolved above.
            var loadContext = new PlusOnlineTagTableLoadContext(dlc, onlineTargetLoadConnection, featureSetProvider, ridService,
                    CoreExtensionFacade.Instance, IecplUtilitiesFacade.Instance);

            // The MDD service factory is loaded by name from the DlcManager and cast directly, so
            // a missing or mismatched service fails here instead of returning null as it does in
            // GetLoadContext.
            var mddServiceFactory = (IMDDServiceFactoryInternal)dlc.WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.MDDServiceFactory");
            
            // The context data is given the factory itself rather than a created MDD service
            // instance.
            var loadContextData = new PlusOnlineTagTableLoadContextData(loadContext, mddServiceFactory);

            // The data is attached only after both objects exist, because the data constructor
            // takes the context.
            loadContext.LoadContextData = loadContextData;

            return loadContext;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Gets a load context.
        /// </summary>
        /// <param name="target"> The target. </param>
        /// <param name="loadConnection"> The load connection. </param>
        /// <returns> A load context. </returns>
        private static IPlusLoadContext GetLoadContext(ICoreObject target, ILoadConnection loadConnection)
        {
            // The target info is cast to VELVOTROInfo, which gives access to IsClassicPLC and
            // FeatureSetProvider.
            var miTargetInfo = (VELVOTROInfo)target?.GetTargetInfo();
            // Classic PLCs are not served by this context, and the caller treats null as failure.
            if (miTargetInfo.IsClassicPLC)
            {
                return null;
            }

            // The DlcManager and DlcResolver used below are reached through the target's IDlc
            // context.
            var dlc = (IDlc)target.Context;
            // Here the factory is loaded with "as", so a missing or mismatched service yields null
            // and ends the method instead of throwing.
            var mddServiceFactory = dlc.WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.MDDServiceFactory") as IMDDServiceFactoryInternal;
            if (mddServiceFactory == null)
            {
                return null;
            }
            
            // The cookie returned with the MDD service instance is stored next to the factory and
            // the service in the context data, so the three stay together for later use.
            int mddServiceCookie;
            var mddService = mddServiceFactory.CreateSpecificMDDServiceInstance(target, out mddServiceCookie);
            if (mddService == null)
	        {
                return null;
	        }

            // The rid service is resolved from the target's feature set provider, and a null
            // result aborts the build.
            var ridService = new RidServiceFactory().GetRidService(miTargetInfo.FeatureSetProvider);
            if (ridService == null)
            {
                return null;
            }

            var commonCommand = new OfflineCommand(target);
            var messagePathFactory = new OfflineMessagePathFactory(target);
            ILoadData loadData = new OfflineLoadData();                             // Required. Is used to store the load context.
            var swTargetResolver = dlc.WorkingContext.DlcResolver.Get<ISWTargetResolver>();
            // The raw connection is decorated with the software target resolver, and the context
            // holds only the decorator.
            var loadConnectionDecorator = new LoadConnectionDecorator(loadConnection, swTargetResolver);
            // The null arguments are constructor slots this offline context leaves empty, and the
            // two facade singletons are passed through unchanged.
            var loadContext = new PlusLoadContext(dlc, commonCommand, messagePathFactory, null, loadConnectionDecorator, null, loadData, null, 
                CoreExtensionFacade.Instance, IecplUtilitiesFacade.Instance);

            // The context data is built from the finished context and then linked in both
            // directions: the load data points to it, and the context holds it as LoadContextData.
            var loadContextData = new PlusLoadContextData(loadContext);               // Required. Is used to store the download and tags to link items.
            loadData.BusinessLogicLoadInfo = loadContextData;                       // Required. Is used to store the load context.

            loadContext.LoadContextData = loadContextData;
            loadContext.RidService = ridService;
            // The factory, cookie and MDD service are stored last, so when GetAsomVersion later
            // reads LoadContextData.MddService it finds the instance created above.
            loadContextData.MddServiceFactory = mddServiceFactory as IMDDServiceFactoryInternal;
            loadContextData.MddServiceCookie = mddServiceCookie;
            loadContextData.MddService = mddService;
            return loadContext;
        }

        /// <summary>
        /// Creates the download items of a complete download from the offline model.
        /// </summary>
        /// <param name="loadContext"> The load context. </param>
        /// <returns> True, if the download items were created. </returns>
        private static bool CreateTestDownloadItems(IPlusLoadContext loadContext)
        {
            // Fills loadContextData.DownloadItems as for a complete download. Every item gets
            // compare description None and sync description None. Every block, area, constant and
            // document item gets Different and Download, and only events may get OnlyOffline and
            // Create instead. It returns false only when a model strategy is missing.
            var loadContextData = loadContext.LoadContextData;
            var createOnlineModelStrategy = StrategySelector.SelectCreateOnlineModelStategy(loadContext);
            var createOfflineModelStrategy = StrategySelector.SelectCreateOfflineModelStategy(loadContext);
            // Both strategies must exist; false makes GetOfflineLoadContext dispose the connection
            // and return null.
            if (createOfflineModelStrategy == null || createOnlineModelStrategy == null)
            {
                return false;
            }

            // The online model is built through the load connection and may be null. Everything
            // below checks it before use, while the offline model is used without a check.
            loadContextData.OnlineModel = createOnlineModelStrategy.CreateOnlineModel(loadContext.LoadConnection, loadContext.OmsErrorHandling);
            loadContextData.OfflineModel = createOfflineModelStrategy.CreateOfflineModel(loadContext);
            // The culture download provider is created only when an online model exists.
            if (loadContextData.OnlineModel != null)
            {
                loadContextData.CultureDownloadProvider = TargetCultureProviderFactory.Create(loadContext);
            }

            foreach (var block in loadContextData.OfflineModel.GetAllBlocks())
            {
                // Blocks of type SFB, UDT, SFC, TO, SDT or None are skipped, so only the other
                // block types become download items.
                if (block.Type != BlockClass.SFB
                    && block.Type != BlockClass.UDT
                    && block.Type != BlockClass.SFC
                    && block.Type != BlockClass.TO
                    && block.Type != BlockClass.SDT
                    && block.Type != BlockClass.None)
                {
                    // The block id is cast to OnlineRid, which is the key for both the offline
                    // object lookup and the download item.
                    var blockRid = (OnlineRid)block.Id;
                    var offlineObject = loadContextData.OfflineModel.GetOfflineObject(blockRid);
                    // A block with no offline object behind its rid is left out of the download.
                    if (offlineObject != null)
                    {
                        loadContextData.DownloadItems.Add(blockRid, new PlusLoadContextData.PlusDownloadBlock(blockRid,
                            PlusDownloadCompareState.Different, PlusDownloadCompareDescription.None, PlusDownloadSyncDescription.None, PlusDownloadAction.Download));
                    }
                }
            }

            // Events are compared with the online model. An event found there is kept as Different
            // and Download. An event that is missing there, or any event when no online model
            // exists, becomes OnlyOffline and Create.
            foreach (var eventDescription in loadContextData.OfflineModel.GetAllEvents())
            {
                var compareState = PlusDownloadCompareState.Different;
                var downloadAction = PlusDownloadAction.Download;
                if (loadContextData.OnlineModel == null || !loadContextData.OnlineModel.GetAllEvents().Contains(eventDescription))
                {
                    compareState = PlusDownloadCompareState.OnlyOffline;
                    downloadAction = PlusDownloadAction.Create;
                }

                var eventRid = (OnlineRid)eventDescription.Id;
                loadContextData.DownloadItems.Add(eventRid, new PlusLoadContextData.PlusDownloadEvent(eventRid,
                    compareState, PlusDownloadCompareDescription.None, PlusDownloadSyncDescription.None, downloadAction));
            }

            // Three area rids are always listed. The MDD limits MaxT and MaxC each add one more
            // only when they are above zero, and the MaxT rid is appended before the MaxC rid.
            var areaRids = new List<OnlineRid> { (OnlineRid)80u, (OnlineRid)81u, (OnlineRid)82u };
            if (loadContextData.MddServiceEdit.MaxT > 0)
            {
                areaRids.Add((OnlineRid)84u);
            }

            if (loadContextData.MddServiceEdit.MaxC > 0)
            {
                areaRids.Add((OnlineRid)83u);
            }

            foreach (var areaRid in areaRids)
            {
                loadContextData.DownloadItems.Add(areaRid, new PlusLoadContextData.PlusDownloadArea(areaRid,
                    PlusDownloadCompareState.Different, PlusDownloadCompareDescription.None, PlusDownloadSyncDescription.None, PlusDownloadAction.Download));
            }

            // The ES source info rid comes from the rid service with the default shape and is
            // added as a constants item.
            var esInfoRid = loadContext.RidService.GetEsInfoRid(EsSourceInfoShape.Default);
            loadContextData.DownloadItems.Add(esInfoRid, new PlusLoadContextData.PlusDownloadConstants(esInfoRid,
                PlusDownloadCompareState.Different, PlusDownloadCompareDescription.None, PlusDownloadSyncDescription.None, PlusDownloadAction.Download));

            // AsomVersion members compare by their ordinal values, so this adds the document
            // container item for V6 through V12 and for any higher member. This is a second
            // version lookup, and it throws NotSupportedException for an unmapped identifier just
            // as the factory lookups do.
            if (MddAsomMapper.GetAsomVersion(loadContext.LoadContextData.MddService) >= MddAsomMapper.AsomVersion.V6)
            {
                var documentRidManager = new DocumentRidManager(loadContext.RidService);
                var documentContainerRid = documentRidManager.GetDocumentContainerEsSourceInfoRid();
                loadContextData.DownloadItems.Add(documentContainerRid, new PlusLoadContextData.PlusDownloadConstants(documentContainerRid,
                    PlusDownloadCompareState.Different, PlusDownloadCompareDescription.None, PlusDownloadSyncDescription.None, PlusDownloadAction.Download));
            }

            // Documents are keyed by a DocumentID built from each document rather than by an
            // OnlineRid.
            foreach (var document in loadContextData.OfflineModel.GetAllDocuments())
            {
                var documentId = new DocumentID(document);
                loadContextData.DownloadItems.Add(documentId, new PlusLoadContextData.PlusDownloadDocument(documentId,
                    PlusDownloadCompareState.Different, PlusDownloadCompareDescription.None, PlusDownloadSyncDescription.None, PlusDownloadAction.Download));
            }

            // Reaching the end means the item list is complete; nothing here reports how many
            // items were added.
            return true;
        }



        /// <summary>
        /// Connection used for offline loading. It owns an OMS Root and a client session, both set
        /// up in the constructor and released by Dispose. Only Expired, CardReaderSlot,
        /// ClientSession, OfflineTarget, OfflineTargetName, OnlineTarget and LoadConnectionType
        /// return values, so code using this connection must stay within these members.
        /// </summary>
        private class OfflineLoadConnection : ILoadConnection, IDisposable
        {
            private ICoreObject m_OfflineTarget;
            private ICoreObject m_CardReaderSlot;
            private ClientSession m_ClientSession = null;
            private Root m_OmsRoot = null;

            public OfflineLoadConnection(ICoreObject offlineTarget, ICoreObject cardReaderSlot = null)
            {
                m_OfflineTarget = offlineTarget;
                // Without an explicit card reader slot, the offline target serves as the slot.
                m_CardReaderSlot = cardReaderSlot ?? offlineTarget;
                m_OmsRoot = new Root();

                // The client is started before the session is created, because the session comes
                // from this root's ClientSessionContainer.
                m_OmsRoot.StartClient();

                // The bool result is not checked. On failure ClientSession may stay null, and the
                // constructor still completes.
                CreateClientSession();
            }

            /// <summary>
            /// This connection never reports itself as expired.
            /// </summary>
            bool ILoadConnection.Expired => false;

            ICoreObject ILoadConnection.CardReaderSlot
            {
                get => m_CardReaderSlot;
            }

            ClientSession ILoadConnection.ClientSession
            {
                get => m_ClientSession;
            }

            bool ILoadConnection.ConnectOnlineToLifelistNode
            {
                get => throw new NotImplementedException();
            }

            IConnection ILoadConnection.Connection
            {
                get => throw new NotImplementedException();
            }

            IList<string> ILoadConnection.ConnectionTypes
            {
                get => throw new NotImplementedException();
            }

            string ILoadConnection.DefaultConnectionType
            {
                get => throw new NotImplementedException();
            }

            int ILoadConnection.ErrorCode
            {
                get => throw new NotImplementedException();
            }

            int ILoadConnection.ErrorServiceID
            {
                get => throw new NotImplementedException();
            }

            IConnection ILoadConnection.GetConnectionOfConnectionType(string connectionType)
            {
                throw new NotImplementedException();
            }

            IConnection ILoadConnection.GetConnectionOfLoadType(string loadType)
            {
                throw new NotImplementedException();
            }

            ICoreObject ILoadConnection.LifelistNode
            {
                get => throw new NotImplementedException();
            }

            ICoreObject ILoadConnection.OfflineTarget
            {
                get => m_OfflineTarget;
            }

            string ILoadConnection.OfflineTargetName
            {
                get => m_OfflineTarget.GetName();
            }

            IOnlineItemAccess ILoadConnection.OnlineItemAccess
            {
                get => throw new NotImplementedException();
            }

            string ILoadConnection.OnlineName
            {
                get => throw new NotImplementedException();
            }

            ICoreObject ILoadConnection.OnlineTarget
            {
                // An offline connection has no online target, so null is returned rather than the
                // offline target.
                get => null;
            }

            bool ILoadConnection.ReConnect()
            {
                throw new NotImplementedException();
            }

            ReConnectStatus ILoadConnection.ReConnectInfo
            {
                get => throw new NotImplementedException();
            }

            /// <summary>
            /// The offline connection still identifies itself as an OMS connection, matching the
            /// client session it holds.
            /// </summary>
            LoadConnectionType ILoadConnection.LoadConnectionType
            {
                get => LoadConnectionType.Oms;
            }


            public bool Relegitimate()
            {
                throw new NotImplementedException();
            }



            /// <summary>
            /// Release runs in reverse order of setup: the client is stopped, the session is
            /// destroyed through its container, and then the root is disposed.
            /// </summary>
            void IDisposable.Dispose()
            {
                m_OmsRoot.StopClient();
                m_OmsRoot.ClientSessionContainer.DestroySession(ref m_ClientSession);
                m_OmsRoot.Dispose();
            }

            /// <summary>
            /// Returns false if the address cannot be set or the session cannot be created.
            /// Otherwise it returns the result of InitializeClientSession. The field is reset
            /// first, so a failure before session creation leaves ClientSession null.
            /// </summary>
            private bool CreateClientSession()
            {
                m_ClientSession = null;

                OMS_ACE_Addr connectionParam = new OMS_ACE_Addr();
                string ep = "127.0.0.1:5001";

                if (connectionParam.SetAddress(ep, 2, false).Failed == true)
                {
                    return false;
                }

                if (m_OmsRoot.ClientSessionContainer.CreateSession(connectionParam, ref m_ClientSession).Failed == true)
                {
                    return false;
                }

                return InitializeClientSession();
            }

            private bool InitializeClientSession()
            {
                // Both identifiers are read from the target's MDD. Their read results are not
                // checked, so the values used below are whatever the out parameters hold.
                int AsModelIdentifier;
                int OmsVersionIdentifier;

                var miTargetInfo = (VELVOTROInfo)m_OfflineTarget.GetTargetInfo();
                var mdd = miTargetInfo.MDD;
                mdd.IntegerDirectAccess("AsModelIdentifier", out AsModelIdentifier);
                mdd.IntegerDirectAccess("OMSVersionIdentifier", out OmsVersionIdentifier);

                // The client version is read, changed and written back to the property. The OMS
                // version and AS model identifiers are stamped into it before any model file is
                // loaded.
                var version = m_ClientSession.ClientVersion;
                version.ProjectOMS = (uint)OmsVersionIdentifier;
                version.ProjectVersion = (uint)AsModelIdentifier;
                m_ClientSession.ClientVersion = version;

                // The model folder is the AS model identifier written in decimal, under a fixed
                // path below the platform root directory, and both .oms files are taken from that
                // folder.
                string asModelFolderPath = Path.Combine(Path.Combine(PlatformEnvironment.RootDirectory, "Data\\Hwcn\\Custom\\AsModels\\"), AsModelIdentifier.ToString());

                string paomOmsFilename = Path.Combine(asModelFolderPath, "PAOM.oms");
                string paimOmsFilename = Path.Combine(asModelFolderPath, "PAIM.oms");

                Siemens.Automation.OMSPlus.Managed.Object rootFromFile = null;
                Siemens.Automation.OMSPlus.Managed.Object rootNew = null;
                // The PAOM file is loaded through the root object fetched by this fixed ID, and
                // the PAIM file is loaded into the session's proxy object root. Each step returns
                // false on failure, and the later steps are skipped.
                if (m_OmsRoot.GetObjectFromID(0xE2, ref rootFromFile).Failed == true)
                {
                    return false;
                }

                // rootNew receives the loaded object from each call, but it is not used after the
                // calls return.
                if (rootFromFile.LoadFromFile(paomOmsFilename, out rootNew, StorageReadFlags.Default).Failed == true)
                {
                    return false;
                }

                if (m_ClientSession.ProxyObjectRoot.LoadFromFile(paimOmsFilename, out rootNew, StorageReadFlags.Default).Failed == true)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Connection for online tag table access. It connects to the controller in the constructor
        /// and keeps the resulting surrogate until Dispose. OfflineTarget and CardReaderSlot both
        /// return the online target, and OfflineTargetName throws InvalidOperationException.
        /// </summary>
        private class OnlineLoadConnection : ILoadConnection, IDisposable
        {
            private readonly ICoreObject m_OnlineTarget;
            private readonly ClientSession m_ClientSession;
            private IConnectionSurrogate m_ConnectionSurrogate;

            public OnlineLoadConnection(ICoreObject onlineTarget)
            {
                this.m_OnlineTarget = onlineTarget;
                var workingContext = onlineTarget.GetWorkingContext();
                var connectionService = (IConnectionService)workingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.RequiredServices.IConnectionService");
                // The connection service is loaded by name and asked for an OMS-level connection
                // to a controller target made from the online target. The surrogate is kept even
                // when the attempt fails.
                var onlineErrorState = (OnlineErrorState)connectionService.TryConnect(new SwControllerTargetFactory().CreateTarget(this.m_OnlineTarget), NeededProtectionLevel.OMS, out this.m_ConnectionSurrogate);
                if (onlineErrorState == OnlineErrorState.Ok)
                {
                    // The client session is taken only from card reader or OMS surrogates. Any
                    // other surrogate, or a failed connect, leaves m_ClientSession null.
                    if(m_ConnectionSurrogate is IPlusCardReaderConnectionSurrogate iPlusCardReaderConnectionSurrogate)
                    {
                        this.m_ClientSession = iPlusCardReaderConnectionSurrogate.ClientSession;
                    }
                    else if(m_ConnectionSurrogate is IOmsConnectionSurrogate iOmsConnectionSurrogate)
                    {
                        this.m_ClientSession = iOmsConnectionSurrogate.ClientSession;
                    }
                }
            }

            bool ILoadConnection.Expired => false;

            ICoreObject ILoadConnection.CardReaderSlot
            {
                get => m_OnlineTarget;
            }

            ClientSession ILoadConnection.ClientSession
            {
                get => m_ClientSession;
            }

            bool ILoadConnection.ConnectOnlineToLifelistNode
            {
                get => throw new NotImplementedException();
            }

            IConnection ILoadConnection.Connection
            {
                get => throw new NotImplementedException();
            }

            IList<string> ILoadConnection.ConnectionTypes
            {
                get => throw new NotImplementedException();
            }

            string ILoadConnection.DefaultConnectionType
            {
                get => throw new NotImplementedException();
            }

            int ILoadConnection.ErrorCode
            {
                get => throw new NotImplementedException();
            }

            int ILoadConnection.ErrorServiceID
            {
                get => throw new NotImplementedException();
            }

            IConnection ILoadConnection.GetConnectionOfConnectionType(string connectionType)
            {
                throw new NotImplementedException();
            }

            IConnection ILoadConnection.GetConnectionOfLoadType(string loadType)
            {
                throw new NotImplementedException();
            }

            ICoreObject ILoadConnection.LifelistNode
            {
                get => throw new NotImplementedException();
            }

            ICoreObject ILoadConnection.OfflineTarget
            {
                get => this.m_OnlineTarget;
            }

            string ILoadConnection.OfflineTargetName
            {
                // An online connection has no offline name, so this property throws
                // InvalidOperationException.
                get => throw new InvalidOperationException();
            }

            IOnlineItemAccess ILoadConnection.OnlineItemAccess
            {
                get => throw new NotImplementedException();
            }

            string ILoadConnection.OnlineName
            {
                get => this.m_OnlineTarget.GetName();
            }

            ICoreObject ILoadConnection.OnlineTarget
            {
                get => this.m_OnlineTarget;
            }

            bool ILoadConnection.ReConnect()
            {
                throw new NotImplementedException();
            }

            ReConnectStatus ILoadConnection.ReConnectInfo
            {
                get => throw new NotImplementedException();
            }

            LoadConnectionType ILoadConnection.LoadConnectionType
            {
                get => LoadConnectionType.Oms;
            }


            public bool Relegitimate()
            {
                throw new NotImplementedException();
            }

            void IDisposable.Dispose()
            {
                // The surrogate is disposed once and then set to null, so a second Dispose call
                // does nothing.
                if (m_ConnectionSurrogate != null)
                {
                    m_ConnectionSurrogate.Dispose();
                    m_ConnectionSurrogate = null;
                }
            }
        }

        /// <summary>
        /// Minimal command for the offline load context. Its arguments always carry
        /// AdditionalLoadInfo set to COMPLETE, and its command objects are the offline target
        /// alone.
        /// </summary>
        private class OfflineCommand : ICommand
        {
            private ICoreObject m_OfflineTarget;
            private NameObjectCollection m_Arguments = new NameObjectCollection();

            public OfflineCommand(ICoreObject offlineTarget)
            {
                m_OfflineTarget = offlineTarget;
                m_Arguments.Add("AdditionalLoadInfo", "COMPLETE");
            }

            NameObjectCollection ICommand.Arguments
            {
                get => m_Arguments;
                set => throw new NotImplementedException();
            }

            string ICommand.CommandID
            {
                get => throw new NotImplementedException();
                set => throw new NotImplementedException();
            }

            ICommandInfo ICommand.CommandInfo
            {
                get => throw new NotImplementedException();
                set => throw new NotImplementedException();
            }

            IList ICommand.CommandObjects
            {
                // Each read returns a new one-element array, so changes to the returned list do
                // not reach the command.
                get => new object[] {m_OfflineTarget};
                set => throw new NotImplementedException();
            }

            CommandResult ICommand.CommandResult
            {
                get => throw new NotImplementedException();
                set => throw new NotImplementedException();
            }

            ICommandTarget ICommand.CommandTarget
            {
                get => throw new NotImplementedException();
                set => throw new NotImplementedException();
            }

            object ICommand.ContextObject
            {
                get => throw new NotImplementedException();
                set => throw new NotImplementedException();
            }

            IWorkingContext ICommand.WorkingContext
            {
                get => throw new NotImplementedException();
                set => throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Message path factory for offline loading. It forwards the feedback service's default
        /// context, if the service can be loaded, and it provides no message cells.
        /// </summary>
        private class OfflineMessagePathFactory : IMessagePathFactory
        {
            private IFeedbackContext m_FeedbackContext;

            public OfflineMessagePathFactory(ICoreObject offlineTarget)
            {
                var context = ((IDlc)offlineTarget.Context).WorkingContext;
                // When the service cannot be loaded, m_FeedbackContext stays null and
                // FeedbackContext returns null.
                var feedbackService = context.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService", false) as IFeedbackService;
                if ((feedbackService != null))
                {
                    this.m_FeedbackContext = feedbackService.DefaultContext;
                }
            }

            DisplayStrategy IMessagePathFactory.DisplayStrategy => DisplayStrategy.GroupTitleAndMessageText;

            IFeedbackContext IMessagePathFactory.FeedbackContext => m_FeedbackContext;

            /// <summary>
            /// Both overloads return null for every message object and group.
            /// </summary>
            IMessageCell IMessagePathFactory.GetMessageCell(IBrowsable messageObject, string group) => null;

            IMessageCell IMessagePathFactory.GetMessageCell(IBrowsable messageObject) => null;
        }

        /// <summary>
        /// Load data that only stores the business logic load info slot. GetLoadContext fills that
        /// slot with the context data, and the load type is fixed to PLUSBLOCK.
        /// </summary>
        private class OfflineLoadData : ILoadData
        {
            private object m_BusinessLogicLoadInfo;

            object ILoadData.BusinessLogicLoadInfo 
            { 
                get => this.m_BusinessLogicLoadInfo;
                set => this.m_BusinessLogicLoadInfo = value; 
            }
            string ILoadData.LoadType => "PLUSBLOCK";
            IList<ICoreObject> ILoadData.ObjectsToLoad => throw new NotImplementedException();
            Dictionary<string, object> ILoadData.BusinessLogicData => throw new NotImplementedException();
        }

        /// <summary>
        /// Class for mapping mdd version and asom version.
        /// </summary>
        internal class MddAsomMapper
        {
            #region Enumerations
            /// <summary>
            /// Defines ASOM versions based on MD.
            /// </summary>
            public enum AsomVersion
            {
                /// <summary>
                /// None is 0, so V1 to V12 take the values 1 to 12 in order. That ordinal order is
                /// what the V6 comparison in CreateTestDownloadItems relies on.
                /// </summary>
                None,
                V1,
                V2,
                V3,
                V4,
                V5,
                V6,
                V7,
                V8,
                V9,
                V10,
                V11,
                V12,
                // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
                V13 = 13,
            }

            #endregion

            #region Private constants

            /// <summary>
            /// MD text identifier.
            /// </summary>
            private const string AsModelIdentifier = "AsModelIdentifier";

            #endregion

            #region Public methods

            /// <summary>
            /// Gets the asom version based on the mddVersion.
            /// </summary>
            /// <param name="mddService"> The mdd service object. </param>
            /// <returns> The current asom version. </returns>
            public static AsomVersion GetAsomVersion(IMDDService mddService)
            {
                // A null service and an unreadable identifier both give None, which every factory
                // switch in this class sends to its throwing default branch.
                if (mddService == null)
                {
                    return AsomVersion.None;
                }

                int asModelIdentifier;
                // Only the MDDDirectAccessResult value Ok counts as success; any other result
                // gives None.
                if (mddService.IntegerDirectAccess(AsModelIdentifier, out asModelIdentifier) != MDDDirectAccessResult.Ok)
                {
                    return AsomVersion.None;
                }

                // The three fields are read from separate bit ranges of the same identifier. For
                // example, the identifier 8405824 is (1 << 23) + (2 << 13) + (13 << 6), which
                // yields MTID 1, PMID 2 and RV 13, and so maps to V12.
                var mtId = GetMTID(asModelIdentifier);
                var pmId = GetPMID(asModelIdentifier);
                var rv = GetRV(asModelIdentifier);

                // Only MTID 1 is mapped. Any other MTID throws NotSupportedException, and within
                // MTID 1, PMIDs other than 1 or 2 throw too.
                switch (mtId)
                {
                    case 1:
                        switch (pmId)
                        {
                            // For PMID 1, the RV values 0 to 7 map in a rising order that skips
                            // some versions: RV 5 gives V7 and RV 7 gives V10, so V6, V9, V11 and
                            // V12 cannot be reached from this branch.
                            case 1:
                                switch (rv)
                                {
                                    case 0:
                                        return AsomVersion.V1;
                                    case 1:
                                        return AsomVersion.V2;
                                    case 2:
                                        return AsomVersion.V3;
                                    case 3:
                                        return AsomVersion.V4;
                                    case 4:
                                        return AsomVersion.V5;
                                    case 5:
                                        return AsomVersion.V7;
                                    case 6:
                                        return AsomVersion.V8;
                                    case 7:
                                        return AsomVersion.V10;

                                    default:
                                        throw new NotSupportedException("MTID " + mtId + ", PMID " + pmId + ", RV " + rv + " is not supported.");
                                }

                            // For PMID 2, RV 0 and values above 13 throw. Some pairs share a
                            // version: RV 2 and 3 give V4, RV 4 and 5 give V5, and RV 6 and 7 give
                            // V6.
                            case 2:
                                switch (rv)
                                {
                                    case 1:
                                        return AsomVersion.V3;
                                    case 2:
                                    case 3:
                                        return AsomVersion.V4;
                                    case 4:
                                    case 5:
                                        return AsomVersion.V5;
                                    case 6:
                                    case 7:
                                        return AsomVersion.V6;
                                    case 8:
                                        return AsomVersion.V7;
                                    case 9:
                                        return AsomVersion.V8;
                                    case 10:
                                        return AsomVersion.V9;
                                    case 11:
                                        return AsomVersion.V10;
                                    case 12:
                                        return AsomVersion.V11;
                                    case 13:
                                        return AsomVersion.V12;
                                    default:
                                        throw new NotSupportedException("MTID " + mtId + ", PMID " + pmId + ", RV " + rv + " is not supported.");
                                }

                            default:
                                throw new NotSupportedException("MTID " + mtId + ", PMID " + pmId + " is not supported.");
                        }

                    default:
                        throw new NotSupportedException("MTID " + mtId + " is not supported.");
                }
            }

            /// <summary>
            /// The mask covers bits 23 to 30, so the result is 0 to 255. Bit 31 is masked off, so
            /// the result is never negative, even for a negative identifier.
            /// </summary>
            private static int GetMTID(int asModelIdentifier)
            {
                return (asModelIdentifier & 0x7F800000) >> 23;
            }

            /// <summary>
            /// The mask covers bits 13 to 22, so the result is 0 to 1023.
            /// </summary>
            private static int GetPMID(int asModelIdentifier)
            {
                return (asModelIdentifier & 0x7FE000) >> 13;
            }

            /// <summary>
            /// The mask covers bits 6 to 12, so the result is 0 to 127. The six bits below it are
            /// not part of this field.
            /// </summary>
            private static int GetRV(int asModelIdentifier)
            {
                return (asModelIdentifier & 0x1FC0) >> 6;
            }

            private static int GetRV2(int asModelIdentifier)
            {
                return asModelIdentifier & 0x003F;
            }

            #endregion
        }

        #endregion
    }
}
