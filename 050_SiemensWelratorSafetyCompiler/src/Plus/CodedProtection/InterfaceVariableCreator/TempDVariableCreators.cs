/*
 * For each entry in CodedProtectionId.TempDVariables, adds a hidden Static variable named by the
 * entry's value. Its interface type is looked up from the data type that CodedProtectionIdAccess
 * derives from the entry's key.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.InterfaceVariableCreator
{
  using System.Collections.Generic;
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.Safety.Flx.Compiler.Plus;
  using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
  using Siemens.Welrator.Safety.Interface.CompileInterface;
  using Siemens.Welrator.Safety.Interface.FOM;
  using Siemens.Welrator.Safety.Interface.Trees.Coded;
  using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

  #region   [ Protection Enabled ]

  internal class TempDVariableCreators : InterfaceVariableCreatorBase
  {
    /// <summary>
    /// Maps the data types that may arise to interface types: Int to Int, the short block D
    /// signature type to DInt, and the block D signature type to Real. Any other data type makes
    /// the lookup throw KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<DataType, TypeClass> s_TempDOperandTypesForInterface = 
      new Dictionary<DataType, TypeClass>
        {
          { DataType.Int, TypeClass.Int },
          { ProtectionConstants.BlockDsignatureTypeShort, TypeClass.DInt }, // no word as data can not passed as word
          { ProtectionConstants.BlockDSignatureType, TypeClass.Real },      // no dword as data can not passed as dword
        };

    protected override void OnCreateInterfaceParameters(IFCodeBlock codeBlock, ICompileInterfaceEditSession interfaceEditSession)
    {
      foreach (var pair in CodedProtectionId.TempDVariables)
      {
        var dataType = CodedProtectionIdAccess.CreateDataType(pair.Key);
        // Every variable goes to Static, whatever the block's IsFob value and whatever sections
        // its interface has.
        var constVariableDefinition = VariableDefinition.CreateUserHidden(pair.Value, s_TempDOperandTypesForInterface [dataType], Section.Static);
        interfaceEditSession.GetOrCreate(constVariableDefinition);
      }
    }
  }

  #endregion
}
