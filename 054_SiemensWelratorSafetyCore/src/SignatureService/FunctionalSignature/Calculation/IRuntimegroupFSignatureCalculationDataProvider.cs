using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Data of one runtime group that feeds its signature.
    /// </summary>
    interface IRuntimegroupFSignatureCalculationDataProvider : IFSignatureCalculationDataProvider
    {
        /// <summary>
        /// From IF_RTGn.F_Name
        /// </summary>
        IGlobalReferenceHandler GlobalReferences { get; }

        /// <summary>
        /// depends on IFRuntimeGroup.SystemBlocks
        /// </summary>
        ISystemBlocksHandler SystemBlocks { get; }

        /// <summary>
        /// From F_FObn folder
        /// </summary>
        IEnumerable<IFobFSignatureCalculationDataProvider> FOrganisationBlocks { get; }

        /// <summary>
        /// Not a signature value, instead the max value of all Fob.FunctionalProcessingTimeWarnInMs for the current Rtg is given
        /// </summary>
        int WarnCycleTime { get; }

        /// <summary>
        /// Not a signature value, instead the max value of all Fob.inputData.functionalProcessingTimeMaxInMs for the current Rtg is given
        /// </summary>
        int MaximumCycleTime { get; }

        /// <summary>
        /// value from IFRuntimeGroup.HasDisableSafetyModeSupportBlock
        /// </summary>
        bool HasDisableSafetyModeSupportBlock { get; }

        /// <summary>
        /// value from IFRuntimeGroup.IsSafetyModeTimoutActive
        /// </summary>
        bool IsSafetyModeTimoutActive { get; }

        /// <summary>
        /// value from IFRuntimeGroup.DisableSafetyModeTimoutValue
        /// </summary>
        uint DisableSafetyModeTimoutValue { get; }
    }
}
