using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.ImportExport
{
    /// <summary>
    /// The import and export service of the supervision alarms.
    /// </summary>
    public interface IImportExportService
    {
        bool GetProDiagAlarmMessages(ICodeBlock codeBlock, out Dictionary<string, string> alarmMessages, out MultiLanguageString exceptionMessage);
    }
}
