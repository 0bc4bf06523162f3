using System.Linq;

using Siemens.Welrator.Safety.Core.Plus;

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// An FNode that for which a data type mapping is defined.
    /// Instances of this class which do not refer to a "real" node in the FBlock (i.e. a concrete contact, call etc.),
    /// but rather are created artificially for rewriting purposes.
    /// This means that:
    ///  - any of the getters that would defer to SourceElement (e.g. DestType) can return the values it was built with,
    ///    which may be different from those of the actual node
    ///    (e.g. to map an OVER node on an INT output to on an IntToWord node with a word output);
    ///  - any of the getters that can not defer to SourceElement (e.g. anything related to parameter targets)
    ///    may throw exceptions.
    /// </summary>
    internal class MaskedFNodeInfo : FNodeInfo, IMaskedSourceElement
    {
        /// <summary>
        /// The gate type, source type and destination type are fixed at construction, so these
        /// overrides ignore later changes to the source node while every other member still reads
        /// through to it.
        /// </summary>
        public override GateType GateType { get; }

        public override TypeClass SrcType { get; }
        public override TypeClass DestType { get; }

        /// <summary>
        /// Masks only the data types and keeps the real gate type, so a node can be given a
        /// different output type without changing its kind.
        /// </summary>
        public MaskedFNodeInfo(IFNode sourceElement, IIdentDataAccess identDataAccess, IDataTypeMapper dataTypeMapper,
            TypeClass maskedSourceDataType, TypeClass maskedDestinationDataType)
            : base(sourceElement, identDataAccess, dataTypeMapper)
        {
            GateType = sourceElement.GateType;
            SrcType = maskedSourceDataType;
            DestType = maskedDestinationDataType;
        }

        /// <summary>
        /// Masks only the gate type and keeps the real source and destination types.
        /// </summary>
        public MaskedFNodeInfo(IFNode sourceElement, IIdentDataAccess identDataAccess, IDataTypeMapper dataTypeMapper,
            GateType maskedGateType)
            : base(sourceElement, identDataAccess, dataTypeMapper)
        {
            GateType = maskedGateType;
            SrcType = sourceElement.SrcType;
            DestType = sourceElement.DestType;
        }

        /// <summary>
        /// Exposes the unmasked gate type, so callers can still see what the source node really is
        /// after its gate type has been overridden.
        /// </summary>
        GateType IMaskedSourceElement.UnderlyingGateType => m_SourceElement.GateType;
    }
}
