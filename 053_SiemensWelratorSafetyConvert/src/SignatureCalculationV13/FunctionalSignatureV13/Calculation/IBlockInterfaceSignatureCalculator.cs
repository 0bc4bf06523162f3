using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary>
    /// The signature type group controls which value data is included in the interface signature.
    /// </summary>
    interface IBlockInterfaceSignatureCalculator
    {
        /// <summary>
        /// Calculates the interface signature considering all patterned values of interface members of a block interface.
        /// </summary>
        /// <param name="crcCalculator">The CRC calculator instance.</param>
        /// <param name="block">The block for which the interface signature is calculated</param>
        /// <returns>Interface signature object</returns>
        IFSignatureValue CalculateInterfaceSignature(IFSignatureCrc crcCalculator, IFBlock block, FSignatureTypeGroup fSignatureTypeGroup);
    }
}
