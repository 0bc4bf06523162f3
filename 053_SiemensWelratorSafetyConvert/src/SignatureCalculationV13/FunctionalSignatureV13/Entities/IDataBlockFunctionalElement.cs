/*
 * Block element backed by an F data block; Initialize sets its element type, valid signatures
 * value and data block.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface IDataBlockFunctionalElement : IBlockFunctionalElement
    {
        IFDataBlock DataBlock { get; }

        void Initialize(FunctionalElementType feType, int validSignatures, IFDataBlock dataBlock);
    }
}
