/*
 * Block element for an IFDataBlock; its Initialize overload takes that data block, alongside
 * IFunctionalElement's string-based overload.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  internal interface IDataBlockFunctionalElement : IBlockFunctionalElement, IFunctionalElement
  {
    IFDataBlock DataBlock { get; }

    void Initialize(FunctionalElementType feType, SignatureValidity validSignatures, IFDataBlock dataBlock);
  }
}
