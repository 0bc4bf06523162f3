namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

  /// <summary>
  /// Type conversion interface
  /// <para>
  /// This interfaces provides conversion funtions for all types used within the block logic.<br/>
  /// This means it converts the external representation of .NET string to internal fix mnemonic based data types.
  /// </para>
  /// </summary>
  public interface ITypeConverter
  {
    /// <summary>
    /// Turns a type string into the internal fixed software type used by the block logic.
    /// </summary>
    ISplSwType ConvertToOperandSoftwareType(string typeString);
  }
}
