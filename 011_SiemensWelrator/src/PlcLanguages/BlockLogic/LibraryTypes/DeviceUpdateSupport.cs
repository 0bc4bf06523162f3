namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Holds the facades given at construction and passes them on to every device updater it
    /// creates.
    /// </summary>
    class DeviceUpdateSupport : Automation.CommonServices.Library.Support.Device.DeviceUpdateSupportBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceUpdateSupport"/> class.
        /// </summary>
        /// <param name="device">The device on which this device update support operates.</param>
        /// <param name="coreExtensionServiceFacade"> The CoreExtension service facade. </param>
        /// <param name="libraryTypeHelperFacade">LibraryTypeHelperFacade.</param>
        public DeviceUpdateSupport(Automation.Basics.Browsing.IBrowsable device, Welrator.PlcLanguages.Utilities.Toolbox.Extensions.ICoreExtensionServiceFacade coreExtensionServiceFacade, ILibraryTypeHelperFacade libraryTypeHelperFacade)
            : base(device)
        {
            // The facades are stored exactly as given, with no fallback to shared instances, so a
            // null here reaches DeviceUpdater unchanged.
            CoreExtensionServiceFacade = coreExtensionServiceFacade;
            LibraryTypeHelperFacade = libraryTypeHelperFacade;
        }

        /// <summary>
        /// The CoreExtension service facade.
        /// </summary>
        private Welrator.PlcLanguages.Utilities.Toolbox.Extensions.ICoreExtensionServiceFacade CoreExtensionServiceFacade
        {
            get;
        }

        /// <summary>
        /// LibraryTypeHelperFacade
        /// </summary>
        private ILibraryTypeHelperFacade LibraryTypeHelperFacade
        {
            get;
        }

        /// <summary>
        /// Performs the creation of a new device updater, a type checker instance.
        /// </summary>
        /// <returns>The device update support instance.</returns>
        protected override Automation.CommonServices.Library.Support.Device.IDeviceUpdater PerformCreateDeviceUpdater()
        {
            // Each call builds a new DeviceUpdater for the current Device; no updater is cached
            // here.
            return new DeviceUpdater(Device, CoreExtensionServiceFacade, LibraryTypeHelperFacade);
        }
    }
}
