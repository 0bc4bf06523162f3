/*
 * Declares the abstract factory through which signature code obtains a plain functional signature,
 * a signature value factory and a CRC calculator, so callers depend only on these interfaces.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories
{
    /// <summary>
    /// Abstract factory to create the needed instances
    /// </summary>
    internal interface IFunctionalSignatureFactory
    {
        /// <summary>
        /// The plainTrees argument is optional and defaults to null, so a caller may pass only the
        /// CPU.
        /// </summary>
        IPlainFunctionalSignatureV13 CreatePlainFunctionalSignature(IFCpu cpu,
            IEnumerable<IPlainTree> plainTrees = null);

        /// <summary>
        /// Bit width selects the value factory, while the CRC needs both an algorithm and an order
        /// algorithm.
        /// </summary>
        IFSignatureValueFactory CreateFSignatureValueFactory(FSignatureBitWidth bitWidth);
        IFSignatureCrc           CreateFSignatureCrc(FSignatureAlgorithm      algorithm, FSignatureOrderAlgorithm orderAlgorithm);
    }
}
