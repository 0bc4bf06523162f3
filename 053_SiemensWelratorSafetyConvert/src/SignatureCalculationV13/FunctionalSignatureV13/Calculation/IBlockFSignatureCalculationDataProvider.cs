using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary>
    /// The interface of the sig provider for f blocks.
    /// </summary>
    internal interface IBlockFSignatureCalculationDataProvider : IFEFSignatureCalculationDataProvider
    {
        /// <summary>
        /// Gives the F-block whose signature data this provider supplies.
        /// </summary>
        IFBlock GetFBlock();
    }
}
