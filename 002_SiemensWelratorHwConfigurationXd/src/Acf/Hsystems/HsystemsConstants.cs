namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Hsystems
{
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;

    /// <summary>
    /// Constants for HsystemsAcf
    /// </summary>
    internal static class HsystemsConstants
    {
        /// <summary>
        /// Position Number of Extension Racks
        /// </summary>
        internal const byte ExtensionRackPositionNumber = 1;

        /// <summary>
        /// Delete action from another plc
        /// </summary>
        internal const string IsDeleteTriggeredFromAnotherPlc = "IsDeleteTriggeredFromAnotherPlc";

        /// <summary>
        /// Exchange action from another plc
        /// </summary>
        internal const string IsExchangeTriggeredFromAnotherPlc = "IsExchangeTriggeredFromAnotherPlc";

        /// <summary>
        /// Exchange from another hsync port
        /// </summary>
        internal const string IsExchangeTriggeredFromAnotherHsyncPort = "IsExchangeTriggeredFromAnotherHsyncPort";

        /// <summary>
        /// DeviceObject
        /// </summary>
        internal const string DeviceObject = "DeviceObject";

        /// <summary>
        /// Delete from another port.
        /// </summary>
        internal const string IsDeleteTriggeredFromAnotherHsyncPort = "IsDeleteTriggeredFromAnotherHsyncPort";

        /// <summary>
        /// Extension Rack
        /// </summary>
        internal const string IsExtensionRack = "IsExtensionRack";

        /// <summary>
        /// Determines whether the device item is H Cpu or not.
        /// </summary>
        internal const string IsHighAvailabilityCpu = "IsHighAvailabilityCpu";

        /// <summary>
        /// Hsystems-Modules-Plug-Functionality
        /// </summary>
        internal const string HsystemsModulesPlugFunctionality = "Hsystems-Modules-Plug-Functionality";

        /// <summary>
        /// Constant for property "CanCopy"
        /// </summary>
        internal const string CanCopy = "CanCopy";

        /// <summary>
        /// Constant for property "CanMove"
        /// </summary>
        internal const string CanMove = "CanMove";

        /// <summary>
        /// Constant for property "Target"
        /// </summary>
        internal const string Target = "Target";

        /// <summary>
        /// Relation Attribute CpuHSyncPortRelation_AutoCreated
        /// </summary>
        internal const string CpuHSyncPortRelationAutoCreated = "CpuHSyncPort_Relation_AutoCreated";

        /// <summary>
        /// Consistency Check Error Message
        /// </summary>
        internal const string CcErrorModuleWithHCpu = "CC_NOT_ALLOWED_WHEN_MODULE_WITH_PLUGGED_WITH_H_CPU";

        /// <summary>
        /// Consistency Check Error Message
        /// </summary>
        internal const string CcErrorModuleParameterNotSynced = "CC_Hsytem_Attribute_Not_Synced";

        /// <summary>
        /// Constant for the XDD-attribute whether the synced attribute set is realised as black- (IsSynchronized) or as a white-list (SynchronizationMembers)
        /// </summary>
        public const string SynchronizeAsWhitelist = "Xdd:SynchronizeAsWhitelist";

        /// <summary>
        /// Constant for the XDD-attribute that determines the synchronized attribute set (a white-list)
        /// </summary>
        public const string SynchronizedAttributeList = "Xdd:SynchronizedAttributeList/MEMBERS";
    }

    /// <summary>
    /// Struct having properties of type IConfigObjectTypeInfo and PositionNumber
    /// </summary>
    internal struct PortConfigObjectTypeInfo
    {
        /// <summary>
        /// Gets or sets IConfigObjectTypeInfo
        /// </summary>
        internal IConfigObjectTypeInfo ConfigObjectTypeInfo;

        /// <summary>
        /// Gets or sets Position Number
        /// </summary>
        internal int PositionNumber;
    }
}
