using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.ElementCreation
{
    /// <summary>
    /// Fills a runtime group tree with consumer elements.
    /// </summary>
    internal interface IOpcUaConsumerTreeCreator
    {
        /// <summary>
        /// Adds the OpcUaConsumers and all subelements to the <see cref="IRuntimegroupFETree"/>.
        /// </summary>
        /// <param name="runtimegroupFeTree"><see cref="IRuntimegroupFETree"/> to add the OpcUaConsumers to.</param>
        /// <param name="opcUaConsumer">The <see cref="IFOpcUaConsumer"/>s to add.</param>
        void AddOpcUaConsumers(IRuntimegroupFETree runtimegroupFeTree, IEnumerable<IFOpcUaConsumer> opcUaConsumer);
    }
}
