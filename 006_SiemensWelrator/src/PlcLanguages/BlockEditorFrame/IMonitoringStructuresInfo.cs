using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// What a selected element offers the monitoring structures tool window in place of itself: the services the
    /// window reads the selection from (the selected ident and its cross reference location).
    /// </summary>
    public interface IMonitoringStructuresInfo : IServiceProvider
    {
    }
}
