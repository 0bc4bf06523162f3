/*
 * Online value of an adapter: its debug string, an aged flag, and a ValuesUpdated event.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online
{
    internal interface IAdapterDebugSupport
    {
        string DebugString { get; }
        bool IsAged { get; }
        event EventHandler ValuesUpdated;
    }
}
