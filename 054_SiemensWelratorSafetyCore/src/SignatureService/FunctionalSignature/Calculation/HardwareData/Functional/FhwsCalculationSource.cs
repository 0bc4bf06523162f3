namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional
{


    /// <summary>
    /// Chooses whether the functional hardware signature is taken from the instance block, from the
    /// modules, or from the instance block first.
    /// </summary>
    internal enum FhwsCalculationSource
    {
        OnlyIdb,
        OnlyModules,
        PriorityOnIdb // Recommended - since covers all cases
    }



}
