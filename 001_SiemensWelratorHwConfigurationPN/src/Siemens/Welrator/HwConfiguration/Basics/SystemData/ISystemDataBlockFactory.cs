namespace Siemens.Welrator.HwConfiguration.Basics.SystemData
{
    /// <summary>
    /// Makes the system data blocks of the binaries a target's loadable objects hold (the DLC
    /// "Siemens.Welrator.HwConfiguration.Basics.SystemData.SystemDataBlockFactory").
    /// </summary>
    public interface ISystemDataBlockFactory
    {
        /// <summary>The system data block of the binary (header and content as the block states them).</summary>
        ISystemDataBlock CreateSystemDataBlock(byte[] binary);
    }
}
