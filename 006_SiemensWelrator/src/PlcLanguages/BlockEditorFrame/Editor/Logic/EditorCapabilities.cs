using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// The changes an editor handles by itself; an editor without the flag is closed and reopened
    /// around such a change.
    /// </summary>
    [Flags]
    public enum EditorCapabilities
    {
        None = 0,
        CanHandleCodeSynchronization = 1,
        CanHandleLibraryUpdate = 2,
        CanHandleEditingCultureChange = 4
    }
}
