/*
 * Collects the expected target language for each compile unit, together with its index, through
 * AddExpectedLanguage. DoLanguageConvert then runs the conversion.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertMigration
{
  internal interface ILanguageConvertForMigration
  {
    void AddExpectedLanguage(ICompileUnit compileUnit, ProgrammingLanguage expectedLanguage, int compileUnitIndex);

    void DoLanguageConvert();
  }
}
