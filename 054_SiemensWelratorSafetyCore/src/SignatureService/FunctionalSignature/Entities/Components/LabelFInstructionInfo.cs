/*
 * Describes a jump label as an instruction info whose only content is its ident. Every Is and Has
 * flag is false except IsLabel and HasIdent, and the source and destination types are
 * TYPE_UNKNOWN. CommonSrcType passes that unknown source type through the data type mapper.
 * Operand, Connections, Inputs, Outputs and InOuts throw InvalidOperationException, so code
 * walking instruction infos must branch on IsLabel or HasOperand before reading them. The factory
 * builds it from a label name, and the ident builder supplies the ident data access from a label
 * surrogate.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
  /// <inheritdoc />
  internal class LabelFInstructionInfo : IFInstructionInfo
  {
    #region Member variables
    /// <summary>
    /// Read only by CommonSrcType, which forwards TYPE_UNKNOWN to it with false and TYPE_UNKNOWN as
    /// the other two arguments.
    /// </summary>
    private readonly IDataTypeMapper m_DataTypeMapper;
    #endregion

    #region Construction/Destruction
    /// <summary>
    ///   Initializes a new instance of the <see cref="LabelFInstructionInfo" /> class.
    /// </summary>
    /// <param name="identDataAccess">IIdentDataAccess of the label instruction info.</param>
    /// <param name="dataTypeMapper">An <see cref="IDataTypeMapper" /> to map the common data type of ident data access.</param>
    public LabelFInstructionInfo(IIdentDataAccess identDataAccess, IDataTypeMapper dataTypeMapper)
    {
      // Rejecting a null ident is what lets HasIdent report true for every instance, so a label
      // without an ident cannot be built.
      if (identDataAccess == null)
        throw new ArgumentNullException(nameof(identDataAccess));

      IdentDataAccess = identDataAccess;
      m_DataTypeMapper = dataTypeMapper;
    }
    #endregion

    #region IFInstructionInfo Members
    #region Getters/Setters
    /// <inheritdoc />
    public IDictionary<IInterfaceParameter, IFunctionalElement> ParameterTargets
    {
      // Each read returns a fresh empty dictionary. A label therefore has no parameter targets,
      // and entries a caller adds to the returned dictionary are not kept.
      get { return new Dictionary<IInterfaceParameter, IFunctionalElement>(); }
    }

    /// <inheritdoc />
    public bool HasInputParamterWithIdent
    {
      get { return false; }
    }

    /// <inheritdoc />
    public bool HasOutputParamterWithIdent
    {
      get { return false; }
    }

    /// <inheritdoc />
    public bool IsInOutOutputConverter
    {
      get { return false; }
    }

    /// <inheritdoc />
    public IFCompilerIntrinsicInstruction CodedMacro { get { return null; } }

    /// <inheritdoc />
    public bool HasOperand { get { return false; } }

    /// <inheritdoc />
    public IInterfaceParameter Operand { get { throw new InvalidOperationException(); } }

    /// <inheritdoc />
    public GateType GateType
    {
      // The gate type is fixed to Label whatever the ident holds. SrcType and DestType likewise
      // stay TYPE_UNKNOWN, since a label has no operand or inputs here.
      get { return GateType.Label; }
    }

    /// <inheritdoc />
    public TypeClass SrcType
    {
      get { return TypeClass.TYPE_UNKNOWN; }
    }

    /// <inheritdoc />
    public TypeClass DestType
    {
      get { return TypeClass.TYPE_UNKNOWN; }
    }

    /// <inheritdoc />
    public uint CommonSrcType { get { return m_DataTypeMapper.GetCommonDataTypeIdentifier(this.SrcType, false, TypeClass.TYPE_UNKNOWN); } }

    /// <inheritdoc />
    public bool IsNegated
    {
      get { return false; }
    }

    /// <inheritdoc />
    public bool EnoIsEnabled
    {
      get { return false; }
    }

    /// <inheritdoc />
    public bool IsCall
    {
      get { return false; }
    }

    /// <inheritdoc />
    public bool IsUserCall
    {
      get { return false; }
    }

    /// <inheritdoc />
    public bool IsLibraryCall
    {
      get { return false; }
    }

    /// <inheritdoc />
    public bool IsContact
    {
      get { return false; }
    }

    /// <inheritdoc />
    public bool IsInputContact
    {
      get { return false; }
    }

    /// <inheritdoc />
    public bool IsTab
    {
      get { return false; }
    }

    /// <inheritdoc />
    public bool IsTabOperand
    {
      get { return false; }
    }

    /// <inheritdoc />
    public bool IsCoil
    {
      get { return false; }
    }

    /// <inheritdoc />
    public bool IsMacro
    {
      get { return false; }
    }

    /// <inheritdoc />
    public bool IsLabel
    {
      // This is the only gate-kind flag that is true for this class.
      get { return true; }
    }

    /// <inheritdoc />
    public bool IsJump
    {
      get { return false; }
    }

    /// <inheritdoc />
    public bool HasIdent
    {
      // Always true after construction, because the constructor throws on a null ident.
      get { return IdentDataAccess != null; }
    }

    /// <inheritdoc />
    public IIdentDataAccess IdentDataAccess { get; }

    /// <inheritdoc />
    public string CalleeName
    {
      // Empty rather than null, so string handling needs no null check. The label's name is
      // reachable only through IdentDataAccess.
      get { return string.Empty; }
    }

    /// <inheritdoc />
    public IOfflineBlockBase CalledBlock { get { return null; } }

    /// <inheritdoc />
    public string MacroIdentifier
    {
      get { return string.Empty; }
    }

    /// <inheritdoc />
    public bool CallHasEn { get { return false; } }

    /// <inheritdoc />
    public bool CallHasInstanceDataBlock { get { return false; } }

    /// <inheritdoc />
    public IIdentDataAccess InstanceDataBlockIdentDataAccess { get { return null; } }

    /// <inheritdoc />
    public bool CallHasMultiInstance { get { return false; } }
    #endregion

    #region ISourceElementConnections<IInterfaceParameter> Members
    /// <inheritdoc />
    public ISourceElementConnections<IInterfaceParameter> Connections { get { throw new InvalidOperationException(); } }

    /// <inheritdoc />
    public IEnumerable<IInterfaceParameter> Inputs { get { throw new InvalidOperationException(); } }

    /// <inheritdoc />
    public IEnumerable<IInterfaceParameter> Outputs { get { throw new InvalidOperationException(); } }

    /// <inheritdoc />
    public IEnumerable<IInterfaceParameter> InOuts { get { throw new InvalidOperationException(); } }

    /// <inheritdoc />
    public bool HasPotentialRoutableOutput { get { return false; } }
    #endregion
    #endregion
  }
}
