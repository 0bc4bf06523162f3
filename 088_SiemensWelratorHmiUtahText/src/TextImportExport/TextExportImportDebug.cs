using System;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Text.TextImportExport
{
    /// <summary>Logs the exceptions of the text export and import, tagged with its category.</summary>
    internal static class TextExportImportDebug
    {
        public const string Category = "TextExportImport";

        public static void LogException(object obj, Exception ex)
        {
            HmiDebugEx.LogException(obj, ex, Category);
        }
    }
}
