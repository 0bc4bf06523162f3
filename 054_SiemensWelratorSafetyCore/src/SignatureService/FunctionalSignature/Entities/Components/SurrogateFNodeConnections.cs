/*
 * Fixed connection lists for nodes built during rewriting instead of taken from the diagram. The
 * constructor copies each non-empty collection into its own list and leaves null or empty ones on
 * a shared static empty list. There is no routable output, enable input, called instance or called
 * interface, and the members describing a called block throw InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    internal class SurrogateFNodeConnections : IFNodeConnections
    {
        private readonly IList<IFNode> m_Inputs = s_EmptyList;
        private readonly IList<IFNode> m_Outputs = s_EmptyList;
        private readonly IList<IFNode> m_InOuts = s_EmptyList;
        private readonly IList<IFNode> m_AllNodes = s_EmptyList;

        public SurrogateFNodeConnections(IEnumerable<IFNode> inputs, IEnumerable<IFNode> outputs, IEnumerable<IFNode> inouts, IEnumerable<IFNode> allNodes)
        {
            // Copying means later changes to the caller's collection are not seen here; a null or
            // empty inputs argument keeps the shared empty list.
            if (inputs != null && inputs.Any()) m_Inputs = new List<IFNode>(inputs);
            if (outputs != null && outputs.Any()) m_Outputs = new List<IFNode>(outputs);
            if (inouts != null && inouts.Any()) m_InOuts = new List<IFNode>(inouts);
            if (allNodes != null && allNodes.Any()) m_AllNodes = new List<IFNode>(allNodes);
        }

        public IEnumerable<IFNode> AllNonRoutableNodes => m_AllNodes;

        public IEnumerable<IFNode> Inputs => m_Inputs;

        public IEnumerable<IFNode> Outputs => m_Outputs;

        public IEnumerable<IFNode> InOuts => m_InOuts;

        /// <summary>
        /// Inputs come first, then in-outs; the sequence is concatenated lazily on each
        /// enumeration.
        /// </summary>
        public IEnumerable<IFNode> InputsAndInOuts => m_Inputs.Concat(m_InOuts);

        public IFNode RoutableOutput => null;

        public bool HasRoutableOutput => false;

        public bool HasEnableInput => false;

        public bool HasCalledInstanceInfo => false;

        public ICalledInstanceInfo CalledInstanceInfo => null;
        public Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation CalledInstanceLocationInfo => throw new InvalidOperationException();

        public bool HasCalledInterface => false;

        public IBlockInterface BlockInterface => throw new InvalidOperationException();

        public ICompileInterface CompileInterface => throw new InvalidOperationException();

        public IPlainCallable Callable => throw new InvalidOperationException();

        /// <summary>
        /// Static, so it is initialised before any instance field initializer reads it, even though
        /// it is declared last.
        /// </summary>
        private static readonly IList<IFNode> s_EmptyList = new List<IFNode>();
    }
}
