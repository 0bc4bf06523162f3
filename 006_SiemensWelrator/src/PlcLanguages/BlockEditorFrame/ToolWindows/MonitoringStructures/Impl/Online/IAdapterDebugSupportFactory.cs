/*
 * Creates AdapterDebugSupport for a member in three variants, for its value, its in value and its
 * out value.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online
{
    internal interface IAdapterDebugSupportFactory
    {
        AdapterDebugSupport CreateForValue(IMember member);
        AdapterDebugSupport CreateForValueIn(IMember member);
        AdapterDebugSupport CreateForValueOut(IMember member);
    }
}
