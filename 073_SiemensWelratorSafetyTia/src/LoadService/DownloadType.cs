using System;
using System.Globalization;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.OnlineService.Connections;

// <summary>
// Namespace of the class DownloadType
// </summary>
namespace Siemens.Welrator.Safety.Tia.LoadService
{


    //ncrunch: no coverage start - to save CPU resource while testing ...
    /// <summary>
    /// Container class for download type informations
    /// </summary>
    internal class DownloadType : IDownloadType
    {
        #region Private section

        private readonly ICoreObject m_OfflineTarget;
        private readonly ISafetyModeServiceFactory m_SafetyModeServiceFactory;
        private readonly IFOnlineDlc m_FOnlineDlc;
        private readonly ISWTargetResolver m_SwTargetResolver;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        #region Textbausteine

        /// <summary>
        /// The m_ Load Connection Error Test
        /// </summary>
        private string m_LoadConnectionErrorTest = "Cannot create a failsafe load connection.";

        #endregion

        #endregion

        #region Constructor & destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadType"/> class.
        /// </summary>
        /// <param name="loadCommand">The load command.</param>
        /// <param name="loadConnection">The load connection.</param>
        /// <param name="safetyModeServiceFactory">The safety mode service factory.</param>
        /// <param name="fOnlineDlc"></param>
        /// <param name="swTargetResolver"></param>
        /// <param name="failsafeObjectFactory">The failsafe object factory.</param>
        /// <exception cref="ArgumentNullException">
        /// loadCommand
        /// or
        /// loadConnection
        /// </exception>
        public DownloadType(ICommand loadCommand,
                            ILoadConnectionDecorator loadConnection,
                            ISafetyModeServiceFactory safetyModeServiceFactory,
                            IFOnlineDlc fOnlineDlc,
                            ISWTargetResolver swTargetResolver,
                            IFailsafeObjectFactory failsafeObjectFactory)
        {
            // The safety mode service factory, online component, target resolver and object
            // factory are not null-checked here; a null only fails when first used.
            if (loadCommand == null)
                throw new ArgumentNullException("loadCommand");

            if (loadConnection == null)
                throw new ArgumentNullException("loadConnection");

            this.LoadConnection = loadConnection;
            // The offline target is read once here and not refreshed if the connection changes
            // later.
            this.m_OfflineTarget = this.LoadConnection.OfflineTarget;
            this.m_SafetyModeServiceFactory = safetyModeServiceFactory;
            this.m_FOnlineDlc = fOnlineDlc;
            this.m_SwTargetResolver = swTargetResolver;
            this.m_FailsafeObjectFactory = failsafeObjectFactory;

            // Both flags are computed once at construction and stay fixed for this instance.
            Initialize(loadCommand);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Initializes the specified load command.
        /// </summary>
        /// <param name="loadCommand">The load command.</param>
        private void Initialize(ICommand loadCommand)
        {
            InitializeConsistentDownloadType(loadCommand);
            InitializeAllBlocksDownloadType(loadCommand);
        }

        /// <summary>
        /// Initializes the consistent download type.
        /// </summary>
        /// <param name="loadCommand">The load command.</param>
        private void InitializeConsistentDownloadType(ICommand loadCommand)
        {
            // Defaults to false, so a command with no core object gives a non-consistent download.
            this.IsConsistenDownload = false;

            ICoreObject commandObject = loadCommand.CommandObjects.OfType<ICoreObject>().FirstOrDefault();
            if (commandObject == null)
            {
                return;
            }

            // The checks run in order and stop at the first true one, so the online safety mode
            // query, which may open a load connection, only runs when the cheaper checks fail.
            this.IsConsistenDownload = IecplUtilitiesWrapper.GetInstance().IsPlusPLC(this.m_OfflineTarget) ||
                CommandObjectIsDeviceOrControllerTarget(commandObject) ||
                CommandObjectIsAFolder(commandObject) ||
                PlcSafetyModeCannotBeDeactivated();
        }

        private bool PlcSafetyModeCannotBeDeactivated()
        {
            // A card reader is never asked about safety mode; otherwise a safety mode that cannot
            // be deactivated forces a consistent download.
            return !this.IsCardReader && !this.OnlineSafetyModeService.CanDeactivate();
        }

        /// <summary>
        /// Command objects is device or controller target.
        /// </summary>
        /// <param name="commandObject">Selected object of download</param>
        /// <returns><c>true</c> If command object tiie DeviceData or ControllerTargetData, otherwise <c>false</c></returns>
        private bool CommandObjectIsDeviceOrControllerTarget(ICoreObject commandObject)
        {
            return commandObject.IsTypeOf(typeof(DeviceData)) || commandObject.IsTypeOf(typeof(ControllerTargetData));
        }

        /// <summary>
        /// Command objects is a folder.
        /// </summary>
        /// <param name="commandObject">Selected object of download</param>
        /// <returns><c>true</c> If the parent of the command object is missing or of type ControllerTargetData, otherwise <c>false</c></returns>
        private bool CommandObjectIsAFolder(ICoreObject commandObject)
        {
            var parent = commandObject.GetParent();
            // An object without a parent counts as a folder, so it also forces a consistent
            // download.
            return parent == null || parent.IsTypeOf(typeof(ControllerTargetData));
        }

        /// <summary>
        /// Initializes the type of all blocks download.
        /// </summary>
        /// <param name="loadCommand">The load command.</param>
        private void InitializeAllBlocksDownloadType(ICommand loadCommand)
        {
            // The null check must come first, because the completeness check calls ToString on the
            // argument and would throw on null.
            this.DownloadAllBlocks = !IsAdditionalLoadInfoNull(loadCommand) && IsAdditionalLoadInfoComplete(loadCommand) && IecplUtilitiesWrapper.GetInstance().IsClassicPLC(this.m_OfflineTarget);
        }
        #endregion

        #region Properties

        private ILoadConnectionDecorator LoadConnection { get; }

        private ISafetyModeService OnlineSafetyModeService
        {
            get
            {
                //i4i PLC-14600: essential to create load connection directly using the domain services connection - safe task limitation
                if(!m_FOnlineDlc.TryGetOrCreateLoadConnection(new LoadConnectionDecorator(LoadConnection.DomainServiceLoadConnection, m_SwTargetResolver), out IFailsafeConnection fConnection))
                {
                    throw new System.InvalidOperationException(m_LoadConnectionErrorTest);
                }

                return m_SafetyModeServiceFactory.GetOrCreateSafetyModeService(fConnection);
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is card reader.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is card reader; otherwise, <c>false</c>.
        /// </value>
        public bool IsCardReader
        {
            get
            {
                //i4i PLC-14600: essential to create load connection directly using the domain services connection - safe task limitation
                if (!m_FOnlineDlc.TryGetOrCreateLoadConnection(new LoadConnectionDecorator(LoadConnection.DomainServiceLoadConnection, m_SwTargetResolver), out IFailsafeConnection fConnection))
                {
                    throw new System.InvalidOperationException(m_LoadConnectionErrorTest);
                }
                // The connection type alone decides the card reader case; no flag is stored.
                return fConnection is ICardReaderConnection;
            }
        }

        /// <summary>
        /// Gets the message id.
        /// </summary>
        public string MessageId
        {
            get
            {
                // Reading MessageId always fetches the online safety mode service, so it can throw
                // when no failsafe connection can be created, even for a complete download.
                DownloadMessageIdDeterminer messageIdDeterminer = new DownloadMessageIdDeterminer(IecplUtilitiesWrapper.GetInstance(), m_FailsafeObjectFactory, this.OnlineSafetyModeService);
                return messageIdDeterminer.GetMessageId(this.m_OfflineTarget, this.DownloadAllBlocks, this.IsConsistenDownload);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [download all blocks].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [download all blocks]; otherwise, <c>false</c>.
        /// </value>
        public bool DownloadAllBlocks
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is consistent.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is consistent; otherwise, <c>false</c>.
        /// </value>
        public bool IsConsistenDownload
        {
            get;
            private set;
        }

        /// <summary>
        /// gets a value indication whether this is a selective download or not
        /// </summary>
        public bool IsSelective
        {
            get
            {
                // On a Plus controller a download is never selective, whatever the other flags
                // say.
                if (IecplUtilitiesWrapper.GetInstance().IsPlusPLC(this.m_OfflineTarget))
                {
                    return false;
                }

                return !this.DownloadAllBlocks && !this.IsConsistenDownload;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Determines whether [is additional load information not null].
        /// </summary>
        /// <param name="loadCommand">The load command.</param>
        /// <returns><c>true</c> if [is additional load information not null]; otherwise, <c>false</c>.</returns>
        private bool IsAdditionalLoadInfoNull(ICommand loadCommand)
        {
            return loadCommand.Arguments["AdditionalLoadInfo"] == null;
        }

        /// <summary>
        /// Determines whether [is additional load information complete].
        /// </summary>
        /// <param name="loadCommand">The load command.</param>
        /// <returns><c>true</c> if [is additional load information complete]; otherwise, <c>false</c>.</returns>
        private bool IsAdditionalLoadInfoComplete(ICommand loadCommand)
        {
            // The match ignores case, so "complete" and "Complete" both select a complete
            // download.
            return loadCommand.Arguments["AdditionalLoadInfo"].ToString().ToUpper(CultureInfo.InvariantCulture).Equals("COMPLETE");
        }
        #endregion
    }
    //ncrunch: no coverage end - to save CPU resource while testing ...
}
