/*
 * Resolves a tree node to plain call infos for F-system blocks, returned as a sequence of
 * IPlainCallInfo values.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder
{
    internal interface IUsedFSystemBlocksResolver
    {
        IEnumerable<IPlainCallInfo> ResolveFSystemBlocks(IFNode fNode);
    }
}
