using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13
{
    /// <summary>
    /// This service is the plain functional signature service for V13 release.
    /// It is used only in situations when there is a dedicated purpose for V13 function signatures.
    /// In every other situation, please use IFailsafeSignatureService.
    /// </summary>
    internal interface IPlainFunctionalSignatureServiceV13
    {
        /// <summary>
        /// Calculates the signature of all F-Blocks of the given F-Cpu and returns the resulting signatures from the latest calculation
        /// </summary>
        /// <param name="cpu">The F-Cpu</param>
        /// <returns>Data class with signatures of all f-blocks</returns>
        IFunctionalSignaturesBlockData<uint> CalculateBlockSignatures(IFCpu cpu);

        /// <summary>
        /// Calculates the IDB signature
        /// </summary>
        uint CalculateDriverIdbSignature(IFInstanceDataBlock idb);
    }
}
