/*
 * Describes how one IFNode is wired: its input, output and in-out neighbours, an optional routable
 * output, an enable-input flag and the IPlainCallable it calls. Several call-related members are
 * marked Obsolete, so any use of them produces compiler warnings; outside the tree builder,
 * Callable together with IFNode.IsCall takes their place.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes
{
    internal interface IFNodeConnections
    {
        IEnumerable<IFNode> AllNonRoutableNodes { get; }
        IEnumerable<IFNode> Inputs { get; }
        IEnumerable<IFNode> Outputs { get;  }
        IEnumerable<IFNode> InOuts { get; }
        IEnumerable<IFNode> InputsAndInOuts { get; }

        /// <summary>
        /// HasRoutableOutput is the guard to test before reading RoutableOutput.
        /// </summary>
        IFNode RoutableOutput { get; }
        bool HasRoutableOutput { get; }
        bool HasEnableInput { get; }
        /// <summary>
        /// HasCalledInstanceInfo and HasCalledInterface guard the obsolete members that follow each
        /// of them.
        /// </summary>
        [System.Obsolete("Will be refactored and deleted after V14. Please use Node.IsCall and Connections.Callable instead, outside the treebuilder")]
        bool HasCalledInstanceInfo { get; }
        [System.Obsolete("Will be refactored and deleted after V14. Please use Node.IsCall and Connections.Callable instead, outside the treebuilder")]
        ICalledInstanceInfo CalledInstanceInfo { get; }
        [System.Obsolete("Will be refactored and deleted after V14. Please use Node.IsCall and Connections.Callable instead, outside the treebuilder")]
        CrossRefLocation CalledInstanceLocationInfo { get; }
        [System.Obsolete("Will be refactored and deleted after V14. Please use Node.IsCall and Connections.Callable instead, outside the treebuilder")]
        bool HasCalledInterface { get; }
        [System.Obsolete("Will be refactored and deleted after V14. Please use Node.IsCall and Connections.Callable instead, outside the treebuilder")]
        IBlockInterface BlockInterface { get; }
        [System.Obsolete("Will be refactored and deleted after V14. Please use Node.IsCall and Connections.Callable instead, outside the treebuilder")]
        ICompileInterface CompileInterface { get; }
        /// <summary>
        /// Gives the called block, the instance data block or multi-instance, and all calls of the
        /// same callable.
        /// </summary>
        IPlainCallable Callable { get; }
    }
}
