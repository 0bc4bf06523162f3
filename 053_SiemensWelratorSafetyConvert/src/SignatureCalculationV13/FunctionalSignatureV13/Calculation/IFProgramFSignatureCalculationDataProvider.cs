/*
 * Extends the basic data provider for the F-program level, exposing its runtime group providers as
 * plain IFSignatureCalculationDataProvider items plus a system blocks handler.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IFProgramFSignatureCalculationDataProvider : IFSignatureCalculationDataProvider
    {
        IEnumerable<IFSignatureCalculationDataProvider> Runtimegroups { get; }
        ISystemBlocksHandler SystemBlocks { get; }
    }
}
