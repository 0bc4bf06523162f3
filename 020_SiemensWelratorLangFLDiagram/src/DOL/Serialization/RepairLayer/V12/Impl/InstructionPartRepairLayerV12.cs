using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;
using V12Impl = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.V12.Impl
{
    /// <summary>
    /// Modifies the Layer and some values, to be able to update the Layer
    /// </summary>
    internal class InstructionPartRepairLayerV12 : V12Impl.InstructionPartBaseV12, Algorithm.Interface.IUpdateLayerForInstructionPartAlgo
    {
        /// <summary>
        /// Create from a IExchangeInstructionPartV12 object
        /// </summary>
        /// <param name="netBase"></param>
        /// <param name="createInstructionPartExchangeToDecorate"></param>
        public InstructionPartRepairLayerV12(V12Impl.NetBaseV12 netBase, Func<IExchangeInstructionPartV12> createInstructionPartExchangeToDecorate)
            :base(netBase, createInstructionPartExchangeToDecorate)
        { }

        /// <summary>
        /// Layer of the element
        /// </summary>
        public ElementLayer? Layer
        {
            get
            {
                // Reads from PartData, the same store that the base update later writes out.
                return PartData.Layer;
            }
            set
            {
                // A null value is stored unchanged.
                PartData.Layer = value;
            }
        }

        /// <summary>
        /// Reference. Instance or Contact of inQ
        /// </summary>
        Algorithm.Interface.IUpdateLayerForReferenceAlgo Algorithm.Interface.IUpdateLayerForInstructionPartAlgo.InstanceReference
        {
            get
            {
                // Null when the instance reference is not a repair-layer reference.
                return InstanceReference as Algorithm.Interface.IUpdateLayerForReferenceAlgo;
            }
        }
    }
}
