// Stands in for the host framework's project-manager flags OpenFlags: how a project is opened (without
// questions to the user; with the project's default cultures set).
using System;

namespace Siemens.Automation.ProjectManager
{
    [Flags]
    public enum OpenFlags
    {
        SilentOpen = 0x1,
        SetDefaultCultures = 0x2,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        DoNotCheckHash = 4,
    }
}
