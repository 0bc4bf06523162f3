/*
 * Base class for classic nodes that never represent a call: it fixes the call, user call and
 * library call queries to false. Subclasses such as contacts and default gates inherit this answer
 * and cannot change it.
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
    /// Holds no state of its own; all constructor arguments go straight to FClassicNodeBase.
    /// </summary>
    internal abstract class FNoCallClassicNodeBase : FClassicNodeBase
    {
        protected FNoCallClassicNodeBase(IClassicNode classicNode, IFNet fNet, Nodes.FNodeType fNodeType, 
            int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable, IBlCommonFactory blCommonFactory, IEnumerable<GateType> supportedGateTypes, 
            IUsedFModulesResolver usedFModulesResolver, IUsedFCommunicationResolver usedFCommunicationResolver, IKopFupBlFactory kopFupBlFactory)
            : base(classicNode, fNet, fNodeType, pathNumber, fNodeConnectionsEditable, blCommonFactory, supportedGateTypes, 
                usedFModulesResolver, usedFCommunicationResolver, kopFupBlFactory)
        {
        }

        #region Properties

        /// <summary>
        /// Sealed, so no derived node can present itself as a call.
        /// </summary>
        protected sealed override Boolean GetIsCall()
        {
            return false;
        }

        /// <summary>
        /// Sealed false, kept consistent with GetIsCall returning false.
        /// </summary>
        protected sealed override Boolean GetIsUserCall()
        {
            return false;
        }

        /// <summary>
        /// Sealed false; contact checks that look for a library call, such as GetIsAckOpParameter
        /// in FContactNode, rely on this.
        /// </summary>
        protected sealed override Boolean GetIsLibraryCall()
        {
            return false;
        }

        #endregion Properties
    }
}
