using System.Collections.Generic;
using Siemens.Automation.DomainServices.Online.FingerprintData;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Safety.Tia.QuickCompareFingerprintDataProvider
{
    /// <summary>
    /// Collects online data needed for Quick compare
    /// </summary>
    internal interface ISafetyQuickCompareFingerprintDataProviderBl
    {
        /// <summary>
        /// Gets the needed online data - offline data is gotten in <see cref="Siemens.Automation.DomainServices.Model.ConfigModel.SafetyBlocks.QuickCompare.SafetyQuickCompareFingerprintDataProvider"/>
        /// </summary>
        /// <param name="connection">used to communicate with safety. If null local _connection will be used</param>
        /// <returns>list with IFingerprintDataItem for safetydevice</returns>
        IList<IFingerprintDataItem> GetFingerprintData(IConnection connection);
    }

    /// <summary>
    /// Creates the business-logic provider that collects online fingerprint data for Quick Compare.
    /// </summary>
    internal interface ISafetyQuickCompareFingerprintDataProviderFactory
    {
        ISafetyQuickCompareFingerprintDataProviderBl CreateQuickCompareBL();
    }
}
