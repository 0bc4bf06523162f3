/*
 * Functional element tied to an IFBlock that carries that block's IFSignatureValue.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  internal interface IBlockFunctionalElement : IFunctionalElement
  {
     IFSignatureValue BlockSignature { get; }

     IFBlock FBlock { get; }
  }
}
