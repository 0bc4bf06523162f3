using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The bits of a target's security integration mode (<see cref="VelvoTroVersionInfo.CsiMode"/>; 0: none).
    /// </summary>
    [Flags]
    public enum ECsiMode
    {
        CsiModeDynamicBinding = 0x1,
    }
}
