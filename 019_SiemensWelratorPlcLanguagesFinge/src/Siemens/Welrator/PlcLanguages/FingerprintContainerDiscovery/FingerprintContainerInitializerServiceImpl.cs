/*
 * Implements the container initializer service. For any software target, it reports an empty
 * sequence of missing-container initialization data.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Columns;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.DomainServices.Physical.Interfaces.Blocks.Columns;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Fingerprints.Discovery;
using Siemens.Welrator.PlcLanguages.FingerprintService.Extensions;

namespace Siemens.Welrator.PlcLanguages.FingerprintContainerDiscovery
{
    /// <summary>Infrastructure implementation of the container initializer service</summary>
    internal sealed class FingerprintContainerInitializerServiceImpl: IFingerprintContainerInitializerService
    {
        /// <summary>
        /// The softwareTarget argument is never read, so a null target gives the same empty
        /// sequence as any other target and raises no error.
        /// </summary>
        IEnumerable<FingerprintContainerInizializerData> IFingerprintContainerInitializerService.GetMissingContainerInitializationData(ICoreObject softwareTarget)
        {
            return Enumerable.Empty<FingerprintContainerInizializerData>();
        }
    }
}
