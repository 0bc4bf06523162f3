/*
 * Builds a set of instruction block predicates from a coded tree for filtering system signature
 * blocks.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal interface ISystemSignatureBlockFilterPlugin
  {
    IEnumerable<Func<IInstructionBlock, bool>> GetBlockFilter(ICodedTree codedTree);
  }
}
