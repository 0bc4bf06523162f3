/*
 * Runtime group provider contract: global reference and system block handlers, the F organisation
 * block providers it contains, and warning and maximum cycle times as int values.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IRuntimegroupFSignatureCalculationDataProvider : IFSignatureCalculationDataProvider
    {
        IGlobalReferenceHandler GlobalReferences { get; }
        ISystemBlocksHandler SystemBlocks { get; }
        IEnumerable<IFobFSignatureCalculationDataProvider> FOrganisationBlocks { get; }
        int WarnCycleTime { get; }
        int MaximumCycleTime { get; }
    }
}
