/*
 * Gives an element that calls a block access to the called block's ident data.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  internal interface IBlockCaller
  {
    IIdentDataAccess CalledBlockIdentDataAccess { get; }
  }
}
