using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// The attribute states the rows of the resources grid give their cells: a value shown read-only, a value the
    /// user edits, an empty cell, a cell of a memory the device does not have, and a value shown red (more used than
    /// there is).
    /// </summary>
    internal static class ResourceItemConstants
    {
        internal const long NotExistingState = (long)AttributeState.None;
        internal const long EmptyCellState = (long)AttributeState.Readable;
        internal const long EditableState = (long)(AttributeState.Readable | AttributeState.Enabled);
        internal const long ReadOnlyState = (long)(AttributeState.Readable | AttributeState.Enabled | AttributeState.ReadOnly);
        internal const long RedNumberState = ReadOnlyState | (long)AttributeState.Invalid;
    }
}
