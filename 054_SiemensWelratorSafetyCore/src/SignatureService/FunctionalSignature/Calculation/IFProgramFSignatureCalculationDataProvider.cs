using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// An interface for calculating the functional signatures
    /// for the FProgram.
    /// </summary>
    internal interface IFProgramFSignatureCalculationDataProvider : IFSignatureCalculationDataProvider
    {
        /// <summary>
        /// From F_RTGn Collection of F_RTGn, order not important
        /// </summary>
        IEnumerable<IFSignatureCalculationDataProvider> Runtimegroups { get; }

        /// <summary>
        /// depends on IFProgram.SystemBlocks, order not important
        /// </summary>
        ISystemBlocksHandler SystemBlocks { get; }
    }
}
