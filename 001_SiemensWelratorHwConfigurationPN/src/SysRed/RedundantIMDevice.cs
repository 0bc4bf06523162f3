/*
 * Describes a redundant IM device with two head modules: it maps a head module to its position and
 * lists the IO device connectors for each position.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    /// <summary>
    /// Left is 0, Right is 1 and None is -1, stored as a short, so default(HeadModulePosition) is
    /// Left, not None.
    /// </summary>
    internal enum HeadModulePosition : short
    {
        Left = 0,
        Right = 1,
        None = -1
    }

    internal interface IRedundantIMDevice
    {
        bool Init();
        HeadModulePosition PositionOf(ICoreObject headmodule);
        IEnumerable<ICoreObject> IODeviceConnectorsOf(HeadModulePosition headmodulePosition);

        bool HeadModuleExists(HeadModulePosition headmodulePosition);
    }
}
