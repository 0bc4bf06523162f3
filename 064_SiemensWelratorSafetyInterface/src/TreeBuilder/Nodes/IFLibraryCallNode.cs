/*
 * An IFNode that calls a library block and lists the standard parameters that are allowed
 * read-write access.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes
{
    internal interface IFLibraryCallNode : IFNode
    {
        IFBlock CalledLibBlock { get; }
        IEnumerable<IMemberInfo> StandardParametersReadWriteAllowed { get; }
    }
}
