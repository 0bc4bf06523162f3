namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Read access to the module values that feed the signature.
    /// </summary>
    internal interface IFModuleDataAccessor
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
