namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Provider variant of the module data that also takes part in calculation and debug output.
    /// </summary>
    interface IFModuleInitDataProvider : IFSignatureCalculationDataProvider, IDebugDataProvider
    {
        /// <summary>
        /// value from IFModule.BaseIDDelayed
        /// </summary>
        bool BaseIdDelayed { get; }

        /// <summary>
        /// value from IFModule.DCT
        /// </summary>
        uint DesignatedCycleTime { get; }

    }
}
