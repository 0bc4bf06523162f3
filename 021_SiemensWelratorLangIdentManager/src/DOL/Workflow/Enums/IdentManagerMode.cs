/*
 * Flags where None is 1, not 0, so None combines like other flags: None | ReadOnly = 3.
 */
using System;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Enums
{
    [Flags]
    internal enum IdentManagerMode
    {
        None = 0x1,
        ReadOnly = 0x2,
        ReadWrite = 0x4,
        EventHandlingEnabled = 0x8,
        EventHandlingDisabled = 0x10
    }
}
