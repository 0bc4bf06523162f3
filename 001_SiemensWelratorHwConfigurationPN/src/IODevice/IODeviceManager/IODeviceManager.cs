using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.DataExchange;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager
{
    /// <summary>
    ///     Provides most of the business logic regarding automatic IODevice creation.
    /// </summary>
    internal class IODeviceManager : IDlc, IIODeviceManager
    {
        #region Fields

        private IWorkingContext m_WorkingContext;
        private IODeviceConnectorService m_Service;
        private DecentralInterfaceBLAspectFactory m_Factory;

        #endregion

        #region Properties

        /// <summary>
        /// Created on first use and kept for the life of this instance.
        /// </summary>
        private IODeviceConnectorService Service => m_Service ?? (m_Service = new IODeviceConnectorService());

        private DecentralInterfaceBLAspectFactory Factory => m_Factory ?? (m_Factory = new DecentralInterfaceBLAspectFactory());

        #endregion

        #region Methods for direct usage

        #region Static methods

        /// <summary>Creates a new IODevice for the specified <paramref name="interfaceSubmodule" />.
        /// This method is intended for direct calls by user actions. The version of the
        /// <see cref="OnIODeviceCreation" /> method that has this context as input parameter, should be used only internally in the IODeviceManager and PNAspect
        /// of an IODevice.
        /// See also <seealso cref="IIODeviceManager.OnIODeviceCreation" />
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule for which an IODevice should be created.
        /// </param>
        /// <param name="createAsLink">Whether the IO device is created as a link.</param>
        public static void CreateIoDevices(IConfigBase interfaceSubmodule, bool createAsLink )
        {
            // Looked up by full type name, which must stay equal to ClassName; renaming or moving
            // this class breaks the lookup.
            var ioDeviceManager = (IIODeviceManager)interfaceSubmodule.GetWorkingContext().DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.IODeviceManager");
            IIODeviceManagerContext context = new IODeviceManagerContext();
            // Required: without IsDecentralInterface the service returns before creating any
            // device.
            context.AddParameter(IODeviceManagerContextParameter.IsDecentralInterface, true);
            // Added only when true; an absent parameter already reads as false through
            // GetParameter.
            if (createAsLink)
                context.AddParameter(IODeviceManagerContextParameter.CreateAsLink, true);

            ioDeviceManager.OnIODeviceCreation(interfaceSubmodule, context);
        }

        #endregion

        #endregion

        #region Implementation of IDlc

        /// <summary>
        ///     read-only: PreDetach is allowed, PreDetachResults.Now.
        /// </summary>
        /// <value>
        ///     The can unload.
        /// </value>
        public PreDetachResults CanUnload { get { return PreDetachResults.Now; } }

        /// <summary>
        /// Must match the name passed to DlcManager.Load in CreateIoDevices.
        /// </summary>
        public string ClassName { get { return GetType().FullName; } }

        /// <summary>
        ///     read-only: Gets the working context. This property is only valid between attach and detach.
        /// </summary>
        /// <value>
        ///     The working context.
        /// </value>
        public IWorkingContext WorkingContext { get { return m_WorkingContext; } }

        public bool Attach(IWorkingContext workingContext)
        {
            // The stored context is cleared again by Detach, so WorkingContext is null outside
            // attach and detach.
            m_WorkingContext = workingContext;
            return true;
        }

        public IDlc Clone(IWorkingContext workingContext)
        {
            // Returns a fresh instance that holds no context until Attach is called on it.
            return new IODeviceManager();
        }

        public void Detach()
        {
            m_WorkingContext = null;
        }

        /// <summary>
        ///     Called after <see cref="Attach" /> was called successfully on all participants.
        /// </summary>
        public void PostAttach()
        {
        }

        /// <summary>
        ///     Called before <see cref="Detach" /> is called on all participants.
        /// </summary>
        public void PreDetach()
        {
        }

        #endregion

        #region Implementation of IIOConnectionCreator

        /// <summary>Called via the package when the user inserts an IO-Device underneath an IO-Controller. Will be called
        /// not only for real IO-Devices but also for E/S Module submodules. Or in case that IO-Devices are added in a
        /// predefined amount.</summary>
        /// <param name="interfaceSubmodule">The newly created interfaceSubmodule</param>
        /// <param name="ioDeviceManagerContext">Contextual information about the IO-Device manager.</param>
        public void OnIODeviceCreation(IConfigBase interfaceSubmodule, IIODeviceManagerContext ioDeviceManagerContext)
        {
            if (interfaceSubmodule == null)
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            // An empty context lacks IsDecentralInterface, so a call without a context creates no
            // devices.
            if (ioDeviceManagerContext == null)
                ioDeviceManagerContext = new IODeviceManagerContext();

            var decentralInterfaceSubmodule = new DecentralInterfaceSubmodule(interfaceSubmodule.CoreObject);
            var repository = new Repository(interfaceSubmodule.CoreObject.Persistence.ProjectContext);
            // The factory picks the aspect that sets how many connectors the submodule needs.
            IDecentralInterfaceSubmoduleBLAspect decentralInterfaceSubmoduleAspect = Factory.Create(decentralInterfaceSubmodule, repository);
            IIODeviceConnectorCreator creator = new IODeviceConnectorCreator(repository);
            Service.CreateIODeviceConnectors(decentralInterfaceSubmoduleAspect, creator, ioDeviceManagerContext);
        }

        /// <summary>
        /// Gets called before the IODevice is going to be deleted.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="ioDeviceManagerContext">The io device manager context.</param>
        public void OnIODeviceDelete(IConfigBase interfaceSubmodule, IIODeviceManagerContext ioDeviceManagerContext)
        {
        }

        /// <summary>This method checks if there are enough IO Devices <see cref="Siemens.Welrator.HwConfiguration.Model.IBasicsConfigBase" />
        /// underneath the passed Interface Submodule.
        /// If there are not enough IoDevice it tries to create those IO Devices.</summary>
        /// <param name="interfaceSubmodule">The interface module.</param>
        /// <param name="ioDeviceManagerContext">Contextual information about the IO-Device manager.</param>
        /// <returns><c>true</c> if the Interface submodule has enough IO Devices
        ///          or <c>false</c> if creation of additional IO Devices failed</returns>
        public bool EnsureNeededAdditionalIODevicesAreCreated(IConfigBase interfaceSubmodule, IIODeviceManagerContext ioDeviceManagerContext)
        {
            if (interfaceSubmodule == null)
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            // With an empty context the service returns false without creating anything.
            if (ioDeviceManagerContext == null)
                ioDeviceManagerContext = new IODeviceManagerContext();

            var decentralInterfaceSubmodule = new DecentralInterfaceSubmodule(interfaceSubmodule.CoreObject);
            var repository = new Repository(interfaceSubmodule.CoreObject.Persistence.ProjectContext);
            IDecentralInterfaceSubmoduleBLAspect decentralInterfaceSubmoduleAspect = Factory.Create(decentralInterfaceSubmodule, repository);
            IIODeviceConnectorCreator creator = new IODeviceConnectorCreator(repository);

            // Unlike OnIODeviceCreation, this adds the missing devices in one batch by cloning the
            // existing default device.
            return Service.EnsureAllNeededIODevicesAreCreated(decentralInterfaceSubmoduleAspect, creator, ioDeviceManagerContext);
        }

        #endregion
    }
}
