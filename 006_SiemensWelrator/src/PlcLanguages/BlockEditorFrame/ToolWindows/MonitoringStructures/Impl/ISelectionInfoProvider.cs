/*
 * Builds a SelectionInfo on demand and raises SelectionChanged so listeners know when to build a
 * new one.
 */
using System;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
    /// <summary>
    /// Interface for selection providers.
    /// </summary>
    internal interface ISelectionInfoProvider
    {
        SelectionInfo BuildSelectionInfo();
        event EventHandler SelectionChanged;
    }
}
