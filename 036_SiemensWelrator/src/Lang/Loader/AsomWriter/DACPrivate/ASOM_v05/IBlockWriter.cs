namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v05
{
    /// <summary>
    /// Writes a block's part of the AS object model (version 5).
    /// </summary>
    public interface IBlockWriter : ASOM_v01.IBlockWriter
    {
        IDataAccessResult SetLowLatency(bool lowLatency);
    }
}
