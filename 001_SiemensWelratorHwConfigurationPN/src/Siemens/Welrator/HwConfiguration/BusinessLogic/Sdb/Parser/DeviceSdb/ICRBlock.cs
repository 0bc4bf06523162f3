namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb
{
    /// <summary>The block of one communication relation (IOCR) in a device SDB: where it lies in the SDB's bytes.</summary>
    public interface ICRBlock
    {
        int BlockOffset { get; }

        int BlockLength { get; }

        /// <summary>All bytes of the SDB the block lies in.</summary>
        byte[] GetData();
    }
}
