/*
 * Creates a migration language converter bound to one code block and to the working context passed
 * in.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertMigration
{
  internal interface ILanguageConvertForMigrationDlc
  {
    ILanguageConvertForMigration GetNewLanguageConvertForMigration(ICodeBlock codeBlock, IWorkingContext workingContext);
  }
}
