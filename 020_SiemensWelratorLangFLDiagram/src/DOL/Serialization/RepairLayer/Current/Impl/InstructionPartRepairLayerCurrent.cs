using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Current.Impl
{
    /// <summary>
    /// Modifies the Layer and some values, to be able to update the Layer
    /// </summary>
    internal class InstructionPartRepairLayerCurrent : InstructionPartBaseCurrent, IUpdateLayerForInstructionPartAlgo
    {
        /// <summary>
        /// Create from a IExchangeInstructionPartCurrent object
        /// </summary>
        /// <param name="netBase"></param>
        /// <param name="createInstructionPartExchangeToDecorate"></param>
        public InstructionPartRepairLayerCurrent(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
            : base(netBase, createInstructionPartExchangeToDecorate)
        { }

        /// <summary>
        /// Layer of the element
        /// </summary>
        public ElementLayer? Layer
        {
            get
            {
                // Reads from PartData, which the later update uses.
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
        IUpdateLayerForReferenceAlgo IUpdateLayerForInstructionPartAlgo.InstanceReference
        {
            get
            {
                // Null when the instance reference is not a repair-layer reference.
                return InstanceReference as IUpdateLayerForReferenceAlgo;
            }
        }
    }
}
