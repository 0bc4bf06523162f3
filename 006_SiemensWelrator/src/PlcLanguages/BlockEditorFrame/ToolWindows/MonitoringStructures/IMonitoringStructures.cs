/*
 * Monitoring structures tool window. It is given a language service provider and editor support,
 * and is told the primary selection to show structures for; SetSelection takes a plain object.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.MonitoringStructures;
using Siemens.Welrator.PlcLanguages.PLInterface;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures
{
    public interface IMonitoringStructures
    {
        ILanguageServiceProvider LanguageServiceProvider { get; set; }
        void SetSelection(object primarySelection);

        IEditorMonitoringStructuresSupport EditorSupport
        {
            get;
            set;
        }
    }
}
