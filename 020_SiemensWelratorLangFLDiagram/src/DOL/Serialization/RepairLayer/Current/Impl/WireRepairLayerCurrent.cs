/*
 * Exposes a wire to the layer repair algorithm: its layer, forwarded to WireData.Layer, and the
 * subset of its connections that point to references.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Current.Impl
{
    internal class WireRepairLayerCurrent : WireBaseCurrent, IUpdateLayerForWireAlgo, IUpdateLayerAlgo
    {
        #region Constructors

        public WireRepairLayerCurrent(NetBaseCurrent netBase,
                                  Func<IExchangeWireCurrent> createWireExchangeToDecorate)
            : base(netBase, createWireExchangeToDecorate)
        { }

        #endregion

        #region IUpdateLayerAlgo
        public ElementLayer? Layer
        {
            get
            {
                return WireData.Layer;
            }
            set
            {
                WireData.Layer = value;
            }
        }
        #endregion

        #region IUpdateLayerForWireAlgo

        /// <summary>
        /// Filters WireData.Connections down to those implementing IConnectionToReferenceAlgo, and
        /// returns an empty list rather than null when WireData is null. Example: if only one of
        /// three connections implements the interface, the list has one entry, which is the case
        /// where the algorithm looks up that reference by uid.
        /// </summary>
        public IList<IConnectionToReferenceAlgo> GetOCONs()
        {
            var result = new List<IConnectionToReferenceAlgo>();

            if (WireData != null)
            {
                foreach (var connection in WireData.Connections)
                {
                    if (connection is IConnectionToReferenceAlgo)
                    {
                        result.Add(connection as IConnectionToReferenceAlgo);
                    }
                }
            }

            return result;
        }
        #endregion
    }
}
