using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;
using System.Collections.Generic;
using Conn = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.V12.Impl
{
    /// <summary>
    /// Modifies the Layer and some values, to be able to update the Layer
    /// </summary>
    internal class WireRepairLayerV12 : WireBaseV12, IUpdateLayerForWireAlgo
    {
        /// <summary>
        /// Create from a IExchangeWireV12 object
        /// </summary>
        /// <param name="netBase"></param>
        /// <param name="createWireExchangeToDecorate"></param>
        public WireRepairLayerV12(NetBaseV12 netBase, Func<IExchangeWireV12> createWireExchangeToDecorate)
            : base(netBase, createWireExchangeToDecorate)
        { }

        /// <summary>
        /// Layer of the element
        /// </summary>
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

        /// <summary>
        /// Get the list of the ConnectionToReference elements
        /// </summary>
        /// <returns></returns>
        public IList<IConnectionToReferenceAlgo> GetOCONs()
        {
            List<IConnectionToReferenceAlgo> ocons = new List<IConnectionToReferenceAlgo>();
            // With no wire data an empty list is returned instead of null.
            if (WireData != null)
            {
                foreach (Conn.IBaseConnectionV12 connection in WireData.Connections)
                {
                    // Only connections that implement the reference interface are returned; all
                    // other connection kinds are skipped. For example, three connections of which
                    // one qualifies give a list of one.
                    if (connection is IConnectionToReferenceAlgo)
                    {
                        ocons.Add((IConnectionToReferenceAlgo)connection);
                    }
                }
            }

            return ocons;
        }
    }
}
