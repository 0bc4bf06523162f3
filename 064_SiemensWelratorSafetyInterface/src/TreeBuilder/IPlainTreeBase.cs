/*
 * Root contract for a tree tied to one runtime group; it resolves block references, lists all
 * plain blocks and must be disposed.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    public interface IPlainTreeBase : IBlockReferenceResolver, IDisposable
    {
        IFRuntimegroup Runtimegroup { get; }
        IEnumerable<IFPlainBlock> GetAllPlainBlocks();
    }
}
