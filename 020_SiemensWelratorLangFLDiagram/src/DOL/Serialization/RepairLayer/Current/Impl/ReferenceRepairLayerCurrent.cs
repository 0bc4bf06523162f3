/*
 * Exposes a reference to the layer repair algorithm: its layer, RefId and display string, all read
 * from ReferenceData, with the layer also written back there.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Current.Impl
{
    internal class ReferenceRepairLayerCurrent : ReferenceBaseCurrent, IUpdateLayerForReferenceAlgo, IUpdateLayerAlgo
    {
        #region Constructors

        public ReferenceRepairLayerCurrent(NetBaseCurrent netBase,
                                       Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
            : base(netBase, createReferenceExchangeToDecorate)
        { }
        #endregion

        #region IUpdateLayerAlgo
        /// <summary>
        /// Read and written by the algorithm's SetLayer; a reference without an operand ends up
        /// with e_RepairLayer.
        /// </summary>
        public ElementLayer? Layer
        {
            get
            {
                return ReferenceData.Layer;
            }
            set
            {
                ReferenceData.Layer = value;
            }
        }
        #endregion

        #region IUpdateLayerForReferenceAlgo

        /// <summary>
        /// Used together with DisplayName to decide whether the reference has an operand: any
        /// non-null, nonzero value counts as one.
        /// </summary>
        public int? IdentRefId
        {
            get { return ReferenceData.RefId; }
        }

        public string DisplayName
        {
            get { return ReferenceData.DisplayString; }
        }
        #endregion
    }
}
