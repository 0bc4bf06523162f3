using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  /// <summary>
  /// Contract for Debug Information blocks.
  /// </summary>
  internal interface IDebugBlockInformationCreator
  {
    /// <summary>
    /// The CodeBlock
    /// </summary>
    ICodeBlock CodeBlock { get; }

    /// <summary>
    /// Maps ident UID's used in the di-xml data with the referenced idents
    /// </summary>
    IDebugBlockIdentCache DebugBlockIdentCache { get; }

    /// <summary>
    /// Stores the compilers per compile unit WHI has the DI informations
    /// </summary>
    System.Collections.Generic.Dictionary<int, IDebugUnitInformationCreator> DebugUnitInformationCreators { get; }

    /// <summary>
    /// Has to run before the block is compiled.
    /// </summary>
    void DoPreBlockCompileProcedures();
    /// <summary>
    /// Runs after each compile unit has been compiled.
    /// </summary>
    void DoPostUnitCompileProcedures(ICompileUnit compileUnit);

    /// <summary>
    /// Creates a debug information creator per CompileUnit to make the debug
    /// information creator able to create FCD debug information.
    /// Used in scope 'Language Convert'.
    /// </summary>
    void InitForLanguageConvertWithDebugInfo();

    /// <summary>
    /// Called to finalize language convesión.
    /// </summary>
    void FinalizeLanguageConvert();

    /// <summary>
    /// Called when external info is not needed anymore (e.g. because of Block incompatibilty)
    /// </summary>
    void Abort();
  }
}
