using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.RSICommProtocol;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.RSIPropertyAdapter
{
    /// <summary>
    /// Implementation of <see cref="IRsiCommProtocolPropertyAdapterCommandItem" />.
    /// </summary>
    internal class RsiCommProtocolPropertyAdapterCommandItem : BaseCommandItem, IRsiCommProtocolPropertyAdapterCommandItem
    {
        #region Private members

        /// <summary>
        /// <see cref="RsiCommProtocolPropertyAdapter"/>.
        /// </summary>
        private readonly RsiCommProtocolPropertyAdapter m_RSICommPropertyAdapter;

        /// <summary>
        /// Defines the Controller Interface submodule. Null indicates this is a non-valid Controller Interface submodule.
        /// </summary>
        private readonly ICoreObject m_controllerInterfaceSubmodule;

        /// <summary>
        /// Name of the property for which the adapter is created.
        /// </summary>
        public string PropertyName;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RsiCommProtocolPropertyAdapterCommandItem"/> class.
        /// </summary>
        /// <param name="baseCommand">Base Command.</param>
        /// <param name="propertyName">Name of the property for which the adapter will be created.</param>
        /// <param name="deviceInterfaceSubmodule">Device Interface Submodule within whose context the attribute access
        /// methods of <see cref="IPropertyAdapter" /> will be called.</param>
        /// <param name="controllerInterfaceSubmodule">Controller interface submodule involved in the communication.</param>
        public RsiCommProtocolPropertyAdapterCommandItem(IBaseCommand baseCommand, string propertyName,
            ICoreObject deviceInterfaceSubmodule, ICoreObject controllerInterfaceSubmodule)
            : base(baseCommand)
        {
            // The adapter is built eagerly here, so an invalid property name must be rejected
            // before any adapter or macro support exists.
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentException("Property name cannot be null or empty.", nameof(propertyName));
            }

            // A null controller submodule throws here, so the null check in CanExecuteInternal can
            // never fail for an instance built by this constructor.
            m_controllerInterfaceSubmodule = controllerInterfaceSubmodule ?? throw new ArgumentNullException(nameof(controllerInterfaceSubmodule));
            // Without a device interface submodule the adapter is created for the controller
            // submodule alone; otherwise attribute access runs in the device context.
            m_RSICommPropertyAdapter = (deviceInterfaceSubmodule == null)
                                        ? new RsiCommProtocolPropertyAdapter(propertyName, controllerInterfaceSubmodule)
                                        : new RsiCommProtocolPropertyAdapter(propertyName, deviceInterfaceSubmodule, controllerInterfaceSubmodule);
            PropertyName = propertyName;
            // Macro support is fixed at construction from the same property name, so the recorded
            // macro always names the property this adapter serves.
            MacroSupport = InitializeMacroSupport(PropertyName);
        }

        #endregion

        #region Override BaseCommandItem

        /// <summary>
        /// It just verifies that a valid ControllerInterfaceSubmodule has been provided at constructor's time.
        /// The checking is done in both CanExecuteInternal and ExecuteInternal, so if a non-valid ControllerInterfaceSubmodule
        /// has been provided at constructor time, it will always fail.
        /// </summary>
        /// <returns></returns>
        public override CommonCommandResult CanExecuteInternal()
        {
            if (m_controllerInterfaceSubmodule == null)
            {
                return CommonCommandResult.Failed;
            }

            return CommonCommandResult.Succeded;
        }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        public override CommonCommandResult ExecuteInternal()
        {
            if (m_RSICommPropertyAdapter != null)
            {
                // PropertyAdapterResult stays null until a successful execution; callers must
                // check the result before reading it.
                PropertyAdapterResult = m_RSICommPropertyAdapter;
                return CommonCommandResult.Succeded;
            }
            return CommonCommandResult.Failed;
        }

        /// <summary>
        /// Gets the command macro item support.
        /// </summary>
        /// <value>
        /// The macro support.
        /// </value>
        protected override ICommandMacroItemSupport MacroSupport { get; }

        /// <summary>
        /// Private method to initialize the macro item support.
        /// </summary>
        /// <returns>Returns an initialized macro item support entity for the command.</returns>
        private ICommandMacroItemSupport InitializeMacroSupport(string propertyName)
        {
            return new RsiCommProtocolPropertyAdapterCommandItemMacroSupport(propertyName);
        }

        #endregion

        #region Implementation of IRsiCommProtocolPropertyAdapterCommandItem

        /// <summary>
        /// Result of the command, if the execution returns CommandResult.Succeded
        /// Returns null, if the execution didn't returned CommandResult.Succeded.
        /// </summary>
        public IPropertyAdapter PropertyAdapterResult { get; private set; }

        /// <inheritdoc cref="PropertyAdapter.Dispose" />
        public void Dispose()
        {
            // Disposes the adapter that may already have been handed out through
            // PropertyAdapterResult, so callers must not use that result after this call.
            m_RSICommPropertyAdapter.Dispose();
        }

        #endregion
    }
}
