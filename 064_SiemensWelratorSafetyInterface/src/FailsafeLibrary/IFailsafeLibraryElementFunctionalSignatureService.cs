using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
    /// <summary>
    /// Handle the special failsafe libray functional signatures in the proper way.
    /// </summary>
    /// <remarks>
    /// The signatures are only conceptual keywords located in the software but not in firmware. Firmware implementation is depending from the compiler, 
    /// not from the symbol. Initial idea, is to trigger reloadings only when the firmware is affected, not in case of cosmetic changes.
    /// </remarks>
    public interface IFailsafeLibraryElementFunctionalSignatureService
    {
        /// <summary>
        /// Set the propper functional signature in the created object.
        /// </summary>
        void SetFunctionalSignature(IIECPLObject createdObject);
    }
}
