using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Xml.XPath;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BRIVOBEX
{
   /// <summary>
   /// Interface to allow BRIVOBEX specific actions for BRIVOBEX-convert.
   /// Used by BrivobexConvert to get correct data and do correct checks.
   /// </summary>
  public interface IBrivobexConvertHelper
  {
    #region PUBLIC METHODS (1) 

    /// <summary>
    /// Comments out the BRIVOBEX code and spawns an error.
    /// </summary>
    /// <param name="compileUnit">The compile unit.</param>
    /// <param name="logMessage">The log message.</param>
    void CommentOutBrivobexCodeAtCompileUnitAndAddError(ICompileUnit compileUnit, out string logMessage);

    /// <summary>
    /// Initializes the specified BRIVOBEX convert helper.
    /// </summary>
    /// <param name="compileUnit">The compile unit.</param>
    /// <param name="workingContext">The working context.</param>
    /// <param name="doc">The xml document. May be null </param>
    void Init(ICompileUnit compileUnit, IWorkingContext workingContext, SecureXmlDocument doc = null);
    /// <summary>
    /// Gets the type of the compiler.
    /// </summary>
    /// <param name="instruction">The instruction.</param>
    /// <param name="instance">The instance.</param>
    /// <returns></returns>
    string GetTypeOfCompiler(IInstruction instruction, IIdent instance);
    
    /// <summary>
    /// Gets the lib block information types.
    /// </summary>
    /// <param name="originalPartName">Name of the original part.</param>
    /// <param name="typeTemplateNames">The type template names.</param>
    /// <param name="typeTemplateTypes">The type template types.</param>
    void GetLibBlockInfoTypes(string originalPartName, out IList<string> typeTemplateNames, out IList<TypeClass> typeTemplateTypes);

    /// <summary>
    /// Gets the lib block information operation.
    /// </summary>
    /// <param name="originalPartName">Name of the original part.</param>
    /// <param name="operationTemplateNames">The operation template names.</param>
    /// <param name="operationTemplateTypes">The operation template types.</param>
    void GetLibBlockInfoOperation(string originalPartName, out IList<string> operationTemplateNames, out IList<string> operationTemplateTypes);
   
    /// <summary>
    /// Gets the const ident from a name via parser.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="type">The type.</param>
    /// <param name="location">The cross reference location.</param>
    /// <returns></returns>
    IIdent GetConstIdentFromNameViaParser(string name, TypeClass type, CrossRefLocation? location = null);

    /// <summary>
    /// Finds the and remove unused symbols.
    /// </summary>
    /// <param name="symIdsAlreadyKnownToRemove">The synm ids already known to remove.</param>
    /// <param name="symIdsAndCorespondingUids">The synm ids and coresponding uids.</param>
    void FindAndRemoveUnusedSymbols(List<int> symIdsAlreadyKnownToRemove, IDictionary<int, IList<int>> symIdsAndCorespondingUids);

    /// <summary>
    /// Inconsistenzcheck Try fix method for v14. Pre-checks if a repair is needed.
    /// </summary>
    /// <returns>true if inconsistency is fixed or is not given - otherwise false</returns>
    bool TryFixInconsistenciesFromV14();

    /// <summary>
    /// Inconsistenzcheck Try fix method for v15. Pre-checks if a repair is needed.
    /// </summary>
    /// <returns>true if inconsistency is fixed or is not given - otherwise false</returns>
    bool TryFixInconsistenciesFromV15();

    /// <summary>
    /// Inconsistenzcheck Try fix method for v16. Pre-checks if a repair is needed.
    /// </summary>
    /// <returns>true if inconsistency is fixed or is not given - otherwise false</returns>
    bool TryFixInconsistenciesFromV16();

    /// <summary>
    /// Inconsistenzcheck Try fix method for v17. Pre-checks if a repair is needed.
    /// </summary>
    /// <returns>true if inconsistency is fixed or is not given - otherwise false</returns>
    bool TryFixInconsistenciesFromV17();

    /// <summary>
    /// Inconsistenzcheck Try fix method for v18 or v19. Pre-checks if a repair is needed.
    /// </summary>
    /// <returns>true if inconsistency is fixed or is not given - otherwise false</returns>
    bool TryFixInconsistenciesFromV18orV19();
    
    /// <summary>
    /// Repairs the locations.
    /// </summary>
    void RepairLocations();

    /// <summary>
    /// get an function object for the tree helper for BRIVOBEX
    /// </summary>
    /// <returns> a new object of type <see cref="ITreeHelper"/></returns>
    ITreeHelper GetTreeHelper();

    /// <summary>
    /// get the list of all symIds which need a changed ScopeType because of the structured access inconsistency at version 18 or 19
    /// </summary>
    /// <returns>a list of symIds</returns>
    IList<int> GetInconsistenciesForSwitchedScopeInStructuredTagAccess();
      
    /// <summary>
    /// Stands for a string to contain a special character.
    /// </summary>
    /// <param name="text">Text with potential special character</param>
    /// <returns>True if a string to contain a special character.</returns>
    bool ContainsSpecialCharacter(string text);

    /// <summary>
    /// Checks if text is a keyword.
    /// </summary>
    /// <param name="text">Text to be checked</param>
    /// <returns>True is text is a keyword.</returns>
    bool IsKeyword(string text);

    #endregion PUBLIC METHODS
  }
}
