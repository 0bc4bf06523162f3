using System;
using V12Impl = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.V12.Impl
{
    // Inside the namespace, so that it is found before the namespace ...Serialization.ExchangeInterface.
    using ExchangeInterface = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;

    /// <summary>
    /// Decorate Net with layer information, which is not in AS exchange
    /// </summary>
    internal class FactoryRepairLayerV12 : V12Impl.FactoryV12
    {
        /// <summary>
        /// C'tor
        /// </summary>
        public FactoryRepairLayerV12()
        { }

        /// <summary>
        /// Create a decorated instance to repair the layer, based on a global error server
        /// </summary>
        /// <param name="referenceExchangeToDecorate">able to create a IExchangeReferenceV12 based on a Xml node</param>
        /// <returns></returns>
        public override V12Impl.ReferenceBaseV12 GetNewReferenceBase(V12Impl.NetBaseV12 netBase
            , Func<ExchangeInterface.IExchangeReferenceV12> referenceExchangeToDecorate)
        {
            // Every reference the net creates through this factory implements the repair
            // interface; the net's label list casts each label to this type and fails if a label
            // was built another way.
            return new ReferenceRepairLayerV12(netBase, referenceExchangeToDecorate);
        }

        /// <summary>
        /// Create a decorated instance to repair the layer, based on a global error server
        /// </summary>
        /// <param name="createPartExchangeToDecorate">able to create a IExchangePartV12 based on a Xml node</param>
        /// <returns></returns>
        public override V12Impl.PartBaseV12 GetNewPartBase(V12Impl.NetBaseV12 netBase
            , Func<ExchangeInterface.IExchangePartV12> createPartExchangeToDecorate)
        {
            // Plain parts must come out as this type, because the net casts every part to the
            // repair interface when it collects parts.
            return new PartRepairLayerV12(netBase, createPartExchangeToDecorate);
        }

        /// <summary>
        /// Create a decorated instance to repair the layer, based on a global error server
        /// </summary>
        /// <param name="createCallPartExchangeToDecorate">able to create a IExchangeCallPartV12 based on a Xml node</param>
        /// <returns></returns>
        public override V12Impl.CallPartBaseV12 GetNewCallPartBase(V12Impl.NetBaseV12 netBase
            , Func<ExchangeInterface.IExchangeCallPartV12> createCallPartExchangeToDecorate)
        {
            // Call parts get their own type so the repair step can also reach their instance and
            // callee references.
            return new CallPartRepairLayerV12(netBase, createCallPartExchangeToDecorate);
        }

        /// <summary>
        /// Create a decorated instance to repair the layer, based on a global error server
        /// </summary>
        /// <param name="createInstructionPartExchangeToDecorate">able to create a IExchangeInstructionPartV12 based on a Xml node</param>
        /// <returns></returns>
        public override V12Impl.InstructionPartBaseV12 GetNewInstructionPartBase(V12Impl.NetBaseV12 netBase
            , Func<ExchangeInterface.IExchangeInstructionPartV12> createInstructionPartExchangeToDecorate)
        {
            // Instruction parts expose only an instance reference to the repair step.
            return new InstructionPartRepairLayerV12(netBase, createInstructionPartExchangeToDecorate);
        }

        /// <summary>
        /// Create a decorated instance to repair the layer, based on a global error server
        /// </summary>
        /// <param name="netBase"></param>
        /// <param name="createWireExchangeToDecorate">able to create a IExchangeWireV12 based on a Xml node</param>
        /// <returns></returns>
        public override V12Impl.WireBaseV12 GetNewWireBase(V12Impl.NetBaseV12 netBase
            , Func<ExchangeInterface.IExchangeWireV12> createWireExchangeToDecorate)
        {
            // The net's wire list casts each wire to this type, so wires have to be built here for
            // the repair to run.
            return new WireRepairLayerV12(netBase, createWireExchangeToDecorate);
        }
    }
}
