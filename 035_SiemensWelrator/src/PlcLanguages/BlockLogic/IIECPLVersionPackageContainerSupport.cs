using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for adding of different language specific package container parts to the VersionPackageContainer instance of the VersionObject.
    /// </summary>
    [PublicUse]
    public interface IIECPLVersionPackageContainerSupport
    {
        /// <summary>
        /// Gets list of different language specific package container parts. 
        /// For example IDA for ECAD, ILM for TC105 or SSLD for LowDesign.
        /// </summary>
        /// <param name="versionObject">Version object.</param>
        IEnumerable<IPackageContainer> GetAdditionalPackageContainers(IVersionObject versionObject);
    }
}
