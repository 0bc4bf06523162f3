using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.V12.Impl
{
    /// <summary>
    /// Modifies the Layer and some values, to be able to update the Layer
    /// </summary>
    internal class ReferenceRepairLayerV12 : ReferenceBaseV12, IUpdateLayerForReferenceAlgo
    {
        /// <summary>
        /// Create from a IExchangeReferenceV12 object
        /// </summary>
        /// <param name="netBase"></param>
        /// <param name="referenceExchangeToDecorate"></param>
        public ReferenceRepairLayerV12(NetBaseV12 netBase, Func<IExchangeReferenceV12> referenceExchangeToDecorate)
            :base(netBase, referenceExchangeToDecorate)
        { }

        /// <summary>
        /// Layer of the element
        /// </summary>
        public ElementLayer? Layer
        {
            get
            {
                // Reads from ReferenceData so the repair and the base update see one value.
                return ReferenceData.Layer;
            }
            set
            {
                // A null value is stored unchanged.
                ReferenceData.Layer = value;
            }
        }

        /// <summary>
        /// IdentRefId
        /// </summary>
        public int? IdentRefId
        {
            get
            {
                // Can be null when the reference data holds no RefId.
                return ReferenceData.RefId;
            }
        }

        /// <summary>
        /// DisplayName (Display string of the reference)
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Passed through unchanged from the reference data.
                return ReferenceData.DisplayString;
            }
        }
    }
}
