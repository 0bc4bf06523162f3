using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.SysRed
{
    /// <summary>
    /// Base class for the interface OR CPU class and of the device class
    /// </summary>
    public class BaseDifferentMrpDomainSupported
    {
        #region public

        /// <summary>
        /// CentralInterfaceSubmodule is the interface submodule of the interface OR CPU.
        /// </summary>
        protected IConfigBase CentralInterfaceSubmodule { get; set; }

        /// <summary>
        /// Get the information if the CPU/interface or the device supports different MRP domains.
        /// </summary>
        /// <returns>True if supportd, otherwise false.</returns>
        public bool IsDifferentMrpDomainSupported()
        {
            AttributeAccessCode code = new AttributeAccessCode();
            // Returns false when there is no central submodule, for example a device whose IO
            // controller was not found. It also returns false when the attribute cannot be read,
            // because false is the default passed.
            return (CentralInterfaceSubmodule != null && ((IConfigObject)CentralInterfaceSubmodule).AttributeAccess.GetAnyAttribute<bool>("PnMrpDifferentDomainsSupported", code, false));
        }

        #endregion
    }
}
