using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.SystemData
{
    /// <summary>
    /// Makes the system data block of a loadable binary: the binary is the block as a controller gets it (the AG_DATA
    /// layout that the XDB's copy of a block, XdbSdbVer2, writes), read back field by field.
    /// </summary>
    [DlcServiceId("Siemens.Welrator.HwConfiguration.Basics.SystemData.SystemDataBlockFactory")]
    public class SystemDataBlockFactory : ISystemDataBlockFactory
    {
        /// <summary>The block of the binary; a binary that is no block (too short, no sync mark, sections past its end) is refused.</summary>
        public ISystemDataBlock CreateSystemDataBlock(byte[] binary)
        {
            return new SystemDataBlock(binary);
        }
    }
}
