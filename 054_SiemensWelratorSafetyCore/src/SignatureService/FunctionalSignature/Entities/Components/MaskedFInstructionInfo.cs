using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
  /// <summary>
  ///   Represents a masked FBD gate in the functional signature tree.
  /// </summary>
  internal class MaskedFInstructionInfo : FInstructionInfo, IMaskedSourceElement
  {
    #region Construction
    /// <summary>
    ///   Initializes a new instance of the <see cref="MaskedFInstructionInfo" /> class.
    /// </summary>
    /// <param name="sourceElement">The incarnation of an FBD gate with a dynamically changeable <see cref="GateType" />.</param>
    /// <param name="identDataAccess">IIdentDataAccess of the masked instruction info.</param>
    /// <param name="dataTypeMapper">An <see cref="IDataTypeMapper" /> to map the common data type of ident data access.</param>
    /// <param name="maskedGateType">The <see cref="GateType" /> of the FBD gate to mask as.</param>
    public MaskedFInstructionInfo(IMacroInstruction sourceElement, IIdentDataAccess identDataAccess, IDataTypeMapper dataTypeMapper, GateType maskedGateType)
      : base(sourceElement, identDataAccess, dataTypeMapper)
    {
      // Overrides the gate type reported to the signature tree; the real type of the source
      // element stays reachable through UnderlyingGateType.
      GateType = maskedGateType;
    }
    #endregion

    #region FInstructionInfo Members
    #region Getters/Setters
    /// <inheritdoc />
    public override GateType GateType { get; }
    #endregion
    #endregion

    #region IMaskedSourceElement Members
    #region Getters/Setters
    /// <inheritdoc />
    GateType IMaskedSourceElement.UnderlyingGateType
    {
      // Reads the wrapped element directly, bypassing the overridden GateType, so both the masked
      // and the underlying type are available.
      get { return m_SourceElement.GateType; }
    }
    #endregion
    #endregion
  }
}
