using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.V12.Impl
{
    /// <summary>
    /// Modifies the Layer of a PartBase element
    /// </summary>
    internal class PartRepairLayerV12 : PartBaseV12, IUpdateLayerAlgo
    {
        /// <summary>
        /// Create from a IExchangePartV12 object
        /// </summary>
        /// <param name="netBase"></param>
        /// <param name="createPartExchangeToDecorate"></param>
        public PartRepairLayerV12(NetBaseV12 netBase, Func<IExchangePartV12> createPartExchangeToDecorate)
            : base(netBase, createPartExchangeToDecorate)
        { }

        /// <summary>
        /// Layer of the element
        /// </summary>
        public ElementLayer? Layer
        {
            get
            {
                // Reads from PartData, which the base update later uses.
                return PartData.Layer;
            }
            set
            {
                // A null value is stored unchanged.
                PartData.Layer = value;
            }
        }
    }
}
