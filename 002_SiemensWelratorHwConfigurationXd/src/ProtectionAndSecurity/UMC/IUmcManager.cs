using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    /// <summary>
    /// The manager of a CPU's user management server settings: their business-logic adapters.
    /// </summary>
    internal interface IUmcManager
    {
        /// <summary>The adapters of the settings, by name (e.g. "UmcTrustedCertificateIds").</summary>
        IDictionary<string, IPropertyAdapter> GetBlPropertyAdapters();
    }
}
