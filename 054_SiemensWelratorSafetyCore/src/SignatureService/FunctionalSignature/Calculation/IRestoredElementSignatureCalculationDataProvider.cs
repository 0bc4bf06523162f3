using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// An interface for calculating the functional signatures
    /// for the FRestoredElement.
    /// </summary>
    internal interface IRestoredElementSignatureCalculationDataProvider : IFEFSignatureCalculationDataProvider
    {
        /// <summary>
        /// unrestored signatures
        /// code signature: for backward compatibility identified/unrestored signature (fix emulated / emulation)
        /// additional signature for i&amp;h signature 
        /// </summary>
        IKnowHowProtectedFunctionalSignatureElement FunctionalSignatureElementStorage { get; }
    }
}
