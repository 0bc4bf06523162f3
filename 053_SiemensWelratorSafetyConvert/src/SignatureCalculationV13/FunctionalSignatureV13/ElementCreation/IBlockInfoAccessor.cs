/*
 * Public contract giving a block's name and its BlockType.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    public interface IBlockInfoAccessor
    {
        string GetName();
        BlockType GetBlockType();
    }
}
