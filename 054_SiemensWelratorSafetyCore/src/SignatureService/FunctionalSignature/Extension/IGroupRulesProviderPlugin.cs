/*
 * Returns group rules, each keyed by a predicate that tests an instruction block, so several
 * predicates may match the same block.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal interface IGroupRulesProviderPlugin
  {
    IDictionary<Func<IInstructionBlock, bool>, IGroupRules> GetGroupRules();
  }
}
