/*
 * Fixes the reported gate type and data types once, at construction. It masks either the pair of
 * data types or the gate type, and keeps the node's own values for whatever is not masked.
 * IMaskedSourceElement lets readers still get the node's real gate type.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    /// <summary>
    /// A node info that shows its node under another gate type, or with other data types, than the node has; the
    /// underlying gate type stays readable.
    /// </summary>
    internal class MaskedFNodeInfo : FNodeInfo, IMaskedSourceElement
    {
        public override GateType GateType { get; }

        public override TypeClass SrcType { get; }

        public override TypeClass DestType { get; }

        public MaskedFNodeInfo(IFNode sourceElement, IIdentDataAccess identDataAccess, IDataTypeMapper dataTypeMapper,
            TypeClass maskedSourceDataType, TypeClass maskedDestinationDataType)
            : base(sourceElement, identDataAccess, dataTypeMapper)
        {
            // Data-type masking keeps the node's gate type as it is at construction time.
            GateType = sourceElement.GateType;
            SrcType = maskedSourceDataType;
            DestType = maskedDestinationDataType;
        }

        public MaskedFNodeInfo(IFNode sourceElement, IIdentDataAccess identDataAccess, IDataTypeMapper dataTypeMapper,
            GateType maskedGateType)
            : base(sourceElement, identDataAccess, dataTypeMapper)
        {
            // Only the virtual GateType changes. Base members that read the node's gate type
            // directly, such as IsTab and IsCoil, still see the real one.
            GateType = maskedGateType;
            SrcType = sourceElement.SrcType;
            DestType = sourceElement.DestType;
        }

        /// <summary>
        /// This member is explicit, so it is reached only through IMaskedSourceElement, and it
        /// reads the node on each access.
        /// </summary>
        GateType IMaskedSourceElement.UnderlyingGateType => m_SourceElement.GateType;
    }
}
