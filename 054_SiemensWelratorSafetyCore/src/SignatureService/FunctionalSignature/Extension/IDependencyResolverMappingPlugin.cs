/*
 * Pairs functional element types with dependency resolvers, so a plugin can contribute which
 * resolver goes with which element type.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Plain;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal interface IDependencyResolverMappingPlugin
  {
    /// <summary>
    /// A sequence of tuples rather than a dictionary, so nothing in this type rules out two entries
    /// for the same element type.
    /// </summary>
    IEnumerable<Tuple<FunctionalElementType, IDependencyResolver>> DependencyResolverMappings {get;}
  }
}
