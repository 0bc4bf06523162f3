using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;
using V12Impl = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.V12.Impl
{
    /// <summary>
    /// Modifies the Layer and some values, to be able to update the Layer
    /// </summary>
    internal class CallPartRepairLayerV12 : V12Impl.CallPartBaseV12, Algorithm.Interface.IUpdateLayerForCallPartAlgo
    {
        /// <summary>
        /// Create from a IExchangeCallPartV12 object
        /// </summary>
        /// <param name="netBase"></param>
        /// <param name="createCallPartExchangeToDecorate"></param>
        public CallPartRepairLayerV12(V12Impl.NetBaseV12 netBase, Func<IExchangeCallPartV12> createCallPartExchangeToDecorate)
            :base(netBase, createCallPartExchangeToDecorate)
        { }

        /// <summary>
        /// Layer of the element
        /// </summary>
        public ElementLayer? Layer
        {
            get
            {
                // Reads straight from PartData, so a value set by the repair algorithm is what the
                // later base update sees for this call part.
                return PartData.Layer;
            }
            set
            {
                // Writes into PartData; null is allowed and stored as is, because the layer is
                // nullable.
                PartData.Layer = value;
            }
        }
        /// <summary>
        /// Reference. Instance or Contact of inQ
        /// </summary>
        Algorithm.Interface.IUpdateLayerForReferenceAlgo Algorithm.Interface.IUpdateLayerForCallPartAlgo.InstanceReference
        {
            get
            {
                // Yields null when the instance reference was not created as a repair-layer
                // reference, so callers must handle a missing reference.
                return InstanceReference as Algorithm.Interface.IUpdateLayerForReferenceAlgo;
            }
        }
        /// <summary>
        /// Reference. Block type to call.
        /// </summary>
        Algorithm.Interface.IUpdateLayerForReferenceAlgo Algorithm.Interface.IUpdateLayerForCallPartAlgo.CalleeReference
        {
            get
            {
                // Same as the instance reference: null unless the callee was built as a
                // repair-layer reference.
                return CalleeReference as Algorithm.Interface.IUpdateLayerForReferenceAlgo;
            }
        }
    }
}
