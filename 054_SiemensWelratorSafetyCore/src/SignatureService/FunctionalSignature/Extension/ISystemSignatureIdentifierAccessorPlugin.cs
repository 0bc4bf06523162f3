/*
 * Supplies the identifier accessors contributed by a system signature extension, returned as a
 * sequence.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal interface ISystemSignatureIdentifierAccessorPlugin
  {
    IEnumerable<IIdentifierAccessor> GetIdentifierAccessors();
  }
}
