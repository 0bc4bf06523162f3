/*
 * Computes a member's offset as a relative int value.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online
{
    internal interface IMemberOffsetCalculator
    {
        int CalculateRelativeOffset(IMember member);
    }
}
