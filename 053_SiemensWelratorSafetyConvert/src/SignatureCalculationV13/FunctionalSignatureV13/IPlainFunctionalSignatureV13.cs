using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    /// <summary>
    /// Mirrors the V13 service contract: block signatures for all F-blocks, plus a separate IDB
    /// signature.
    /// </summary>
    internal interface IPlainFunctionalSignatureV13
    {
        /// <summary>
        /// Calculates the signature of all F-Blocks of the given F-Cpu and returns the results from the latest calculation
        /// </summary>
        /// <param name="cpu">The F-Cpu</param>
        /// <returns>Functional signature of all f-blocks</returns>
        IFunctionalSignaturesBlockData<uint> CalculateBlockSignatures(IFCpu cpu);

        /// <summary>
        /// Calculates the IDB signature
        /// </summary>
        uint CalculateDriverIdbSignature(IFInstanceDataBlock idb);
    }
}
