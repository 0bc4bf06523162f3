namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using System.Collections.Generic;
  using System.Drawing;
  using Siemens.Automation.DomainModel;
  using Siemens.Welrator.PlcLanguages.PLInterface;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Automation.ObjectFrame;

  /// <summary>
  /// Internal extension of the public syntax check that also exposes the owning core object, the
  /// language object and the parser lookup. It is disposable, so whoever creates an instance also
  /// ends its lifetime.
  /// </summary>
  public interface IBlockSyntaxCheckInternal : IBlockSyntaxCheck, ISyntaxCheck, System.IDisposable, ISyntaxCheckInternal
  {
    /// <summary>
    /// Gets the CoreObject.
    /// </summary>
    ICoreObject CoreObject { get; }

    /// <summary>
    /// Gets the IECPLObject.
    /// </summary>
    IIECPLObject IECPLObject { get; }

    /// <summary>
    /// Finds a variable index in a path
    /// </summary>
    /// <param name="inputText">Variable path</param>
    /// <param name="findText">Variable index</param>
    /// <param name="highlightList">List with range  in which the index could be found</param>
    /// <returns>Index describing highlight</returns>
    CharacterRange VariableIndexHighlight(string inputText, string findText, IList<CharacterRange> highlightList);

    /// <summary>
    /// Finds a helpId
    /// </summary>
    /// <param name="errorInfoList">List of ErrorInfos</param>
    /// <param name="feedbackNumber">HelpId</param>
    /// <returns>helpId found</returns>
    bool FindHelpId(IList<ErrorInfo> errorInfoList, BlockLogicError feedbackNumber);

    /// <summary>
    /// Checks whether a given type is supported by the CPU
    /// </summary>
    /// <param name="type">Type string</param>
    /// <returns>support</returns>
    bool IsTypeOnCPUSupported(string type);

    /// <summary>
    /// Determines the exact types for variant comparison
    /// </summary>
    /// <param name="dataTypeConditionsList">List of DataTypeConditions</param>
    /// <param name="pinTypeArray">Types of pin(s)</param>
    /// <returns>The exact types for the variant comparison</returns>
    ISplSwType[] GetTypesForVariantCompare(IList<DataTypeConditions> dataTypeConditionsList, ISplSwType[] pinTypeArray);

    /// <summary>
    /// Returns the parser for the current language level
    /// </summary>
    /// <param name="compileUnit">The compile unit</param>
    /// <param name="mnemonic">Desired language (AWL, KOP, ...)</param>
    /// <param name="uidProvider">The uid provider</param>
    /// <returns>IParser</returns>
    IParserInternal GetParser(ICompileUnit compileUnit, Mnemonic mnemonic, IUIdProvider uidProvider = null);
  }
}
