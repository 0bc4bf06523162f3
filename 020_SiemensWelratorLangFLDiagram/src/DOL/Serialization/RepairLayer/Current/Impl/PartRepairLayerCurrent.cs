/*
 * Lets the layer repair algorithm read and set a part's layer by forwarding the Layer property to
 * PartData.Layer.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Current.Impl
{
    internal class PartRepairLayerCurrent : PartBaseCurrent, IUpdateLayerAlgo
    {
        #region Constructors

        public PartRepairLayerCurrent(NetBaseCurrent netBase,
                                 Func<IExchangePartCurrent> createPartExchangeToDecorate)
            : base(netBase, createPartExchangeToDecorate)
        { }
        #endregion

        #region IUpdateLayerAlgo
        /// <summary>
        /// A null value means no layer is stored yet. The algorithm treats that as differing from
        /// any layer and writes one.
        /// </summary>
        public ElementLayer? Layer
        {
            get
            {
                return PartData.Layer;
            }
            set
            {
                PartData.Layer = value;
            }
        }
        #endregion
    }
}
