/*
 * Command item that fetches one system-redundancy property adapter by property name for a
 * decentral interface, optionally for a DP slave selected by station number. The constructor
 * validates its inputs and creates the macro support from the same property name. ExecuteInternal
 * then passes the name, the interface and the station number to the provider and exposes the
 * result through PropertyAdapterResult.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.SystemRedundancy.MacroSupport;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.SystemRedundancy
{
    internal class GetSysRedPropertyAdapterCommandItem : BaseCommandItem, IGetSysRedPropertyAdapterCommandItem
    {
        /// <summary>
        /// The owning command passes the same lazily created provider to every item it creates, so
        /// items share one instance.
        /// </summary>
        private ISysRedPropertyAdapterProvider m_SysRedPropertyAdapterProvider;
        private ICoreObject m_DecentralInterface;

        /// <summary>
        /// Optional parameter. Iff set, the corresponding DP slave is selected. 
        /// Otherwise the decentral interface is selected.
        /// </summary>
        private readonly int? m_StationNumber;

        /// <summary>
        /// PropertyName, needed for macro-support
        /// </summary>
        public string PropertyName;

        /// <summary>
        /// Initializes an instance of GetSysRedPropertyAdapterCommandItem
        /// </summary>
        public GetSysRedPropertyAdapterCommandItem(
            IBaseCommand baseCommand,
            string propertyName,
            ICoreObject decentralInterface,
            ISysRedPropertyAdapterProvider propertyAdapterProvider,
            int? stationNumber = null) : base(baseCommand)
        {
            // Whitespace-only names are rejected as well as null and empty ones; the same name
            // later selects the property in the provider and appears in the macro line.
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentException("Property name cannot be null or empty.", "propertyName");
            }
            
            m_StationNumber = stationNumber;

            m_DecentralInterface = decentralInterface ?? throw new ArgumentNullException("decentralInterface");
            m_SysRedPropertyAdapterProvider = propertyAdapterProvider ?? throw new ArgumentNullException(nameof(propertyAdapterProvider));
            PropertyName = propertyName;
            // Macro support is fixed at construction, so changing the public PropertyName field
            // afterwards alters which adapter is fetched but not the recorded macro text.
            MacroSupport = InitializeMacroSupport(PropertyName);
        }

        protected override ICommandMacroItemSupport MacroSupport { get; }

        public override CommonCommandResult CanExecuteInternal()
        {
            if (m_DecentralInterface == null)
            {
                return CommonCommandResult.DeviceItemInvalid;
            }
            return CommonCommandResult.ExecutionAllowed;
        }

        /// <summary>
        /// Executes the command and gets the property adapter
        /// </summary>
        public override CommonCommandResult ExecuteInternal()
        {
            // A null adapter from the provider yields DeviceItemInvalid and leaves
            // PropertyAdapterResult unchanged, which is null unless an earlier run succeeded.
            var propertyAdapter = m_SysRedPropertyAdapterProvider.GetPropertyAdapter(PropertyName, m_DecentralInterface, m_StationNumber);

            if (propertyAdapter != null)
            {
                PropertyAdapterResult = propertyAdapter;
                return CommonCommandResult.ExecutionAllowed;
            }

            return CommonCommandResult.DeviceItemInvalid;
        }

        /// <summary>
        /// Only ExecuteInternal sets this, and only with a non-null adapter.
        /// </summary>
        public IPropertyAdapter PropertyAdapterResult { get; private set; }

        /// <summary>
        /// Gets an instance of macro-support.
        /// </summary>
        private ICommandMacroItemSupport InitializeMacroSupport(string propertyName)
        {
            return new SysRedProviderCommandItemMacroSupport(propertyName);
        }
    }
}
