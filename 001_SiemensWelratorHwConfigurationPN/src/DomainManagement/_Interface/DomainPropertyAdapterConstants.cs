using System;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement._Interface
{
    /// <summary>
    /// Definitions of the PropertyAdapter Names for the domains
    /// </summary>
    internal static class DomainPropertyAdapterConstants
    {
        /// <summary>
        /// Property name for the name of the mrp domain.
        /// </summary>
        public const string MrpDomainNameProperty = "Name";

        /// <summary>
        /// Property name for the converted name of mrp domain.
        /// </summary>
        public const string MrpConvertedDomainNameProperty = "ConvertedName";

        /// <summary>
        /// Property name for the mrp manager outside of project.
        /// </summary>
        public const string MrpManagerOutsideOfProjectProperty = "ManagerOutsideOfProjectActive";

        /// <summary>
        /// Property name for the default mrp domain.
        /// </summary>
        public const string MrpDefaultDomainProperty = "IsDefault";

        /// <summary>
        /// Property name for the name of the sync domain.
        /// </summary>
        public const string SyncDomainNameProperty = "Name";

        /// <summary>
        /// Property name for the converted name of sync domain.
        /// </summary>
        public const string SyncConvertedDomainNameProperty = "ConvertedName";

        /// <summary>
        /// Property name for the default sync domain
        /// </summary>
        public const string SyncDefaultDomainProperty = "IsDefault";

        /// <summary>
        /// Property name for the expert mode active.
        /// </summary>
        public const string SyncHighPerformanceActive = "HighPerformanceActive";

        /// <summary>
        /// Property name for the fast forwarding mode active.
        /// </summary>
        public const string SyncFastForwardingActive = "FastForwardingActive";

        /// <summary>
        /// Property name for sending a clock.
        /// </summary>
        public const string SyncSendClock = "SendClock";

        /// <summary>
        /// Action name for the input panel from domain
        /// </summary>
        internal const string CreateMrpDomain = "CreateMrpDomain";

        /// <summary>
        /// Action name for the input panel from domain
        /// </summary>
        internal const string GetMrpDomains = "GetMrpDomains";

        /// <summary>
        /// Action name for the input panel from domain
        /// </summary>
        internal const string AddInterfaceSubmodule = "AddInterfaceSubmodule";

        /// <summary>
        /// sync domain converted name
        /// </summary>
        internal const string SyncDomainConvertedName = "SyncDomainConvertedNameTextBox";

        /// <summary>
        /// default sync domain checkbox
        /// </summary>
        internal const string DefaultSyncDomain = "DefaultSyncDomainCheckBox";

        /// <summary>
        /// Action name to create sync domain
        /// </summary>
        internal const string CreateSyncDomain = "CreateSyncDomain";

        /// <summary>
        /// command to modify sync domain name
        /// </summary>
        internal const string RenameSyncDomain = "RenameSyncDomain";

        /// <summary>
        /// Action name to delete sync domain
        /// </summary>
        internal const string DeleteSyncDomain = "DeleteSyncDomain";

        /// <summary>
        /// Action name for the input panel from domain
        /// </summary>
        internal const string GetSyncDomains = "GetSyncDomains";

        /// <summary>
        /// UI control name for the expert-mode checkbox. It pairs with the
        /// SyncHighPerformanceActive property rather than sharing its name, so renaming one does
        /// not rename the other. The name is matched as an exact string, so it must stay stable.
        /// Note that the Name, ConvertedName and IsDefault values above are shared by the MRP and
        /// sync constants; the two kinds of domain are told apart by their adapter, not by the
        /// property name.
        /// </summary>
        internal const string ActivateExpertModeCheckBox= "ActivateExpertModeCheckBox";
        /// <summary>
        /// UI control name for the fast-forwarding checkbox. It pairs with SyncFastForwardingActive
        /// and is matched as an exact string.
        /// </summary>
        internal const string PermitUsageOfFastForwardingCheckBox= "PermitUsageOfFastForwardingCheckBox";
    }
}
