/*
 * Functional element that stands for a whole F block, exposing the source IFBlock and the block's
 * signature value.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface IBlockFunctionalElement : IFunctionalElement
    {
        IFSignatureValue BlockSignature { get; }

        IFBlock FBlock { get; }
    }
}
