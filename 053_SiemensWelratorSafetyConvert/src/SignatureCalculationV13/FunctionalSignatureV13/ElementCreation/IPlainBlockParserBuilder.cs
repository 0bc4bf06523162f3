/*
 * Supplies the block parser for plain blocks through a single getter.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IPlainBlockParserBuilder
    {
        IBlockParser GetPlainBlockParser();

    }
}
