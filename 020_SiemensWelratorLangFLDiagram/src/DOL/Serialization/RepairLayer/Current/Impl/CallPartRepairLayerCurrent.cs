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
    internal class CallPartRepairLayerCurrent : CallPartBaseCurrent, IUpdateLayerForCallPartAlgo
    {
        /// <summary>
        /// Create from a IExchangeCallPartCurrent object
        /// </summary>
        /// <param name="netBase"></param>
        /// <param name="createCallPartExchangeToDecorate"></param>
        public CallPartRepairLayerCurrent(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
            : base(netBase, createCallPartExchangeToDecorate)
        { }

        /// <summary>
        /// Layer of the element
        /// </summary>
        public ElementLayer? Layer
        {
            get
            {
                // Reads from PartData, the same store that the base update uses.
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
        IUpdateLayerForReferenceAlgo IUpdateLayerForCallPartAlgo.InstanceReference
        {
            get
            {
                // Null unless the instance reference was built as a repair-layer reference.
                return InstanceReference as IUpdateLayerForReferenceAlgo;
            }
        }

        /// <summary>
        /// Reference. Block type to call.
        /// </summary>
        IUpdateLayerForReferenceAlgo IUpdateLayerForCallPartAlgo.CalleeReference
        {
            get
            {
                // Null unless the callee reference was built as a repair-layer reference.
                return CalleeReference as IUpdateLayerForReferenceAlgo;
            }
        }
    }
}
