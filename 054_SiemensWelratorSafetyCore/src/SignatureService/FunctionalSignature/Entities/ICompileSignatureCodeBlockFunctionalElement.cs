/*
 * Block element initialized from an IFCodeBlock; its Initialize overloads IFunctionalElement's, so
 * implementers must provide both.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  interface ICompileSignatureCodeBlockFunctionalElement : IBlockFunctionalElement, IFunctionalElement
  {
    void Initialize(FunctionalElementType feType, SignatureValidity validSignatures, IFCodeBlock sourceBlock);
  }
}
