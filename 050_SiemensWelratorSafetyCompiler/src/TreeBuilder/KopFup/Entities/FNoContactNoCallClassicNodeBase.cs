/*
 * Narrows FNoCallClassicNodeBase to nodes that are neither calls nor contacts. It pins the
 * contact, input contact, acknowledge parameter and library read/write parameter queries to false.
 * Default gates derive from it, while contact nodes derive one level higher so that they can
 * answer these queries themselves.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Nodes = Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    /// <summary>
    /// Adds no state; it only seals the contact-related answers.
    /// </summary>
    internal abstract class FNoContactNoCallClassicNodeBase : FNoCallClassicNodeBase
    {
        protected FNoContactNoCallClassicNodeBase(IClassicNode classicNode, IFNet fNet, Nodes.FNodeType fNodeType, 
            int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable, IBlCommonFactory blCommonFactory, IEnumerable<GateType> supportedGateTypes, 
            IUsedFModulesResolver usedFModulesResolver, IUsedFCommunicationResolver usedFCommunicationResolver, IKopFupBlFactory kopFupBlFactory)
            : base(classicNode, fNet, fNodeType, pathNumber, fNodeConnectionsEditable, blCommonFactory, supportedGateTypes, 
                usedFModulesResolver, usedFCommunicationResolver, kopFupBlFactory)
        { }

        #region Properties

        /// <summary>
        /// Returns false without resolving first, so asking a gate whether it is a contact never
        /// triggers Resolve().
        /// </summary>
        protected sealed override Boolean GetIsContact()
        {
            return false;
        }

        /// <summary>
        /// A gate is never an input contact, so connected contacts must answer this themselves.
        /// </summary>
        protected sealed override Boolean GetIsInputContactNode()
        {
            return false;
        }

        /// <summary>
        /// Only contacts can be acknowledge parameters; gates always report false.
        /// </summary>
        protected sealed override Boolean GetIsAckOpParameter()
        {
            return false;
        }

        /// <summary>
        /// Sealed false, so standard read/write access to library parameters is never granted
        /// through a gate node.
        /// </summary>
        protected sealed override Boolean GetIsLibraryParameterWithAllowedStandardReadWrite()
        {
            return false;
        }

        #endregion Properties
    }
}
