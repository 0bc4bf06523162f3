/*
 * Maps each parameter type to a resolver delegate that turns a parameter and an identifier context
 * into a string paired with a bool.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal interface IParameterResolverMappingsPlugin
  {
    IDictionary<ParameterType, Func<Parameter, IIdentifierContext, Tuple<string, bool>>> GetParameterMappingsResolver();
  }
}
