/*
 * Registers the services it needs, then builds two ordered builder lists in its constructor:
 * thirteen download builders and seven upload builders, each given the same classifier, business
 * logic factory and block logic. The two Try methods walk their list in order and let the first
 * builder whose CanBuildLoadHandler returns true create the handler, so list order decides which
 * builder wins when several would accept the same load service data. CreateUploadHandler bypasses
 * the builders and chooses a handler type from whether the offline target is a classic PLC.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders;
using Siemens.Welrator.Safety.Tia.LoadService.Upload;
using ServiceContainer = global::Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories
{
    internal class LoadServiceHandlerFactory : AbstractFactory, ILoadServiceHandlerFactory
    {
        #region Construction

        public LoadServiceHandlerFactory(ServiceContainer.IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
            // A single DownloadDeterminer is created here and handed to the PlusBlocks, PlusSafety
            // and StandardToFailsafeSoftware builders, so those three share one instance.
            var downloadDeterminer = new DownloadDeterminer(Resolve<IFailsafeObjectFactory>());
            // Order is significant: TryCreateFailsafeDownloadHandler stops at the first builder
            // that accepts, so an entry placed earlier takes precedence over any later entry that
            // would accept the same data, and reordering changes which handler gets created.
            DownloadBuilders = new List<DownloadBuilderBase>
            {
                new ClassicBinaryStreamDownloadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>()),
                new ClassicSoftwareDownloadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>()),
                new ClassicHwcnDownloadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>()),
                new PlusBlocksDownloadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>(), downloadDeterminer),
                new PlusSafetyDownloadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>(), downloadDeterminer),
                new FastCommissioningPlusSafetyHwDownloadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>()),
                new PlusSafetyHwDownloadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>()),
                new PlusHwcnDownloadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>()),
                new FailsafePlusUdtDownloadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>(), Resolve<IFailsafeObjectFactory>()),
                new FailsafeGlobalFioStatusBlockPlusDownloadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>(), Resolve<IFailsafeObjectFactory>()),
                new StandardToFailsafeHwcnDownloadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>(), Resolve<Automation.DomainServices.ICardReaderService>()),
                new StandardToFailsafeSoftwareDownloadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>(), Resolve<Automation.DomainServices.ICardReaderService>(), downloadDeterminer),
                new UndefinedDownloadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>()),
            };

            // One UploadDeterminer instance is shared by all seven upload builders below.
            var uploadDeterminer = new UploadDeterminer(Resolve<IFailsafeObjectFactory>());
            // The same first-match rule applies here through TryCreateFailsafeUploadHandler, so an
            // earlier entry wins over any later one that would also accept.
            UploadBuilders = new List<UploadBuilderBase>
            {
                new PlusSdCardUploadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>(), uploadDeterminer),
                new PlusBlocksStationUploadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>(), uploadDeterminer),
                new SwUnitPlusBlocksStationUploadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>(), uploadDeterminer),
                new PlusSafetyStationUploadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>(), uploadDeterminer),
                new SinglePlusBlocksUploadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>(), uploadDeterminer),
                new ClassicBlocksUploadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>(), uploadDeterminer),
                new UndefinedUploadBuilder(Resolve<Interfaces.IClassifier>(), Resolve<ILoadServiceBLFactory>(), Resolve<IFailsafeBasicBlockLogic>(), uploadDeterminer),
            };
        }

        #endregion

        #region Service container

        /// <summary>
        ///     Initializes the <see cref="ServiceContainer.IServiceContainer" />.
        /// </summary>
        protected override void RegisterServices()
        {
            // These instance registrations back the Resolve calls in this class: the constructor
            // resolves the card reader service, block logic and classifier for the builders, and
            // CreateUploadHandler resolves the identity storage and the online DLC.
            Register<IFailsafeBlockIdentityStorage>(Dlcs.FailsafeBlockIdentityStorage);
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
            Register<Automation.DomainServices.ICardReaderService>(Dlcs.CardReaderService);
            Register<IFailsafeBasicBlockLogic>(Dlcs.BasicFBlockHandler);
            Register<Interfaces.IClassifier>(Dlcs.FailsafeClassifierService);

            // Registered as a type mapping rather than an existing instance; the resolved factory
            // is passed to every builder.
            Register<ILoadServiceBLFactory, LoadServiceBLFactory>();
        }

        #endregion

        #region Identification

        /// <summary>
        ///     Gets the download builders.
        /// </summary>
        private IList<DownloadBuilderBase> DownloadBuilders { get; }

        /// <summary>
        ///     Gets the upload builders.
        /// </summary>
        private IList<UploadBuilderBase> UploadBuilders { get; }

        #endregion

        #region ILoadServiceHandlerFactory Members

        /// <inheritdoc />
        public bool TryCreateFailsafeDownloadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ILoadServiceData loadServiceData,
            out IFailsafeDownloadBase downloadHandler)
        {
            // Checked here so a null argument fails before any builder is asked, even though
            // DownloadBuilderBase.CanBuildLoadHandler repeats the same checks.
            if (existingLoadHandlers == null)
            {
                throw new ArgumentNullException(nameof(existingLoadHandlers));
            }

            if (loadServiceData == null)
            {
                throw new ArgumentNullException(nameof(loadServiceData));
            }

            // The out parameter must be assigned on every path, including the false return when no
            // builder matches.
            downloadHandler = null;
            foreach (var builder in DownloadBuilders)
            {
                // With the DownloadBuilderBase implementation, a builder declines when the
                // download source, the objects to load or the failsafe objects do not fit, or when
                // existingLoadHandlers already holds an IFailsafeDownload for the same offline
                // target device, so a second download for one device is rejected by such builders.
                if (builder.CanBuildLoadHandler(existingLoadHandlers, loadServiceData))
                {
                    // Only the first accepting builder creates a handler; later builders are never
                    // consulted.
                    downloadHandler = builder.CreateHandler(loadServiceData);
                    return true;
                }
            }

            // Reached only when every builder declined; downloadHandler stays null.
            return false;
        }

        /// <inheritdoc />
        public bool TryCreateFailsafeUploadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ILoadServiceData loadServiceData, out IFailsafeUploadBase uploadHandler)
        {
            if (existingLoadHandlers == null)
            {
                throw new ArgumentNullException(nameof(existingLoadHandlers));
            }

            if (loadServiceData == null)
            {
                throw new ArgumentNullException(nameof(loadServiceData));
            }

            // Assigned up front so the out parameter is null when the method returns false.
            uploadHandler = null;
            foreach (var builder in UploadBuilders)
            {
                // Builders are tried in list order, and the first one that accepts creates the
                // handler.
                if (builder.CanBuildLoadHandler(existingLoadHandlers, loadServiceData))
                {
                    uploadHandler = builder.CreateHandler(loadServiceData);
                    return true;
                }
            }

            // No upload builder accepted the data, so uploadHandler remains null.
            return false;
        }

        /// <inheritdoc />
        public IUploadHandler CreateUploadHandler(ICoreObject offlineTarget)
        {
            if (offlineTarget == null)
            {
                throw new ArgumentNullException(nameof(offlineTarget));
            }

            // Classic PLC targets get a ClassicUploadHandler built from the failsafe object
            // factory and the block identity storage; no online service is involved on this path.
            if (IecplUtilities.IsClassicPLC(offlineTarget))
            {
                var fOfflineObjectFactory = Resolve<IFailsafeObjectFactory>();
                var identityStorage = Resolve<IFailsafeBlockIdentityStorage>();

                return new ClassicUploadHandler(fOfflineObjectFactory, identityStorage);
            }

            // Every other target gets a PlusUploadHandler wrapping the failsafe online service
            // that the online DLC returns for this target, creating it if it does not exist yet.
            return new PlusUploadHandler(Resolve<IFOnlineDlc>().GetOrCreateFailsafeOnlineService(offlineTarget));
        }
        #endregion
    }
}
