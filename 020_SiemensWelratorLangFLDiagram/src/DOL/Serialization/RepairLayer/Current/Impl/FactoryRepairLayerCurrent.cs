using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Current.Impl
{
    /// <summary>
    /// Decorate Net with layer information, which is not in AS exchange
    /// </summary>
    internal class FactoryRepairLayerCurrent : FactoryCurrent
    {
        /// <summary>
        /// C'tor
        /// </summary>
        public FactoryRepairLayerCurrent()
        { }

        /// <summary>
        /// Create a decorated instance to repair the layer, based on a global error server
        /// </summary>
        /// <param name="createReferenceExchangeToDecorate">able to create a IExchangeReferenceCurrent based on a Xml node</param>
        /// <returns></returns>
        public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase
            , Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
        {
            // Every reference comes out as a repair-layer type so the repair step can read and set
            // its layer.
            return new ReferenceRepairLayerCurrent(netBase, createReferenceExchangeToDecorate);
        }

        /// <summary>
        /// Create a decorated instance to repair the layer, based on a global error server
        /// </summary>
        /// <param name="createPartExchangeToDecorate">able to create a IExchangePartCurrent based on a Xml node</param>
        /// <returns></returns>
        public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase
            , Func<IExchangePartCurrent> createPartExchangeToDecorate)
        {
            // Plain parts are wrapped so the layer repair can read and set their layer.
            return new PartRepairLayerCurrent(netBase, createPartExchangeToDecorate);
        }

        /// <summary>
        /// Create a decorated instance to repair the layer, based on a global error server
        /// </summary>
        /// <param name="createPartExchangeToDecorate">able to create a IExchangeCallPartCurrent based on a Xml node</param>
        /// <returns></returns>
        public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase
            , Func<IExchangeCallPartCurrent> createPartExchangeToDecorate)
        {
            // Call parts also expose their instance and callee references to the repair step.
            return new CallPartRepairLayerCurrent(netBase, createPartExchangeToDecorate);
        }

        /// <summary>
        /// Create a decorated instance to repair the layer, based on a global error server
        /// </summary>
        /// <param name="createInstructionPartExchangeToDecorate">able to create a IExchangeInstructionPartCurrent based on a Xml node</param>
        /// <returns></returns>
        public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase
            , Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
        {
            // Instruction parts expose only an instance reference to the repair step.
            return new InstructionPartRepairLayerCurrent(netBase, createInstructionPartExchangeToDecorate);
        }

        /// <summary>
        /// Create a decorated instance to repair the layer, based on a global error server
        /// </summary>
        /// <param name="crateWireExchangeToDecorate">able to create a IExchangeWireCurrent based on a Xml node</param>
        /// <returns></returns>
        public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase
            , Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
        {
            // Wires are wrapped so the repair step can set the wire layer and walk its
            // connections.
            return new WireRepairLayerCurrent(netBase, crateWireExchangeToDecorate);
        }
    }
}
