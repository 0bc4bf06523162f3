/*
 * Maps each signature part type to a creation delegate that builds a signature part from a
 * functional element plus an object array of extra arguments.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal interface IFSignaturePartCreationMappingsPlugin
  {
    IEnumerable<Tuple<FSignaturePartType, Func<IFunctionalElement, object[], IFSignaturePart>>> FSignaturePartCreationMappings { get; }
  }
}
