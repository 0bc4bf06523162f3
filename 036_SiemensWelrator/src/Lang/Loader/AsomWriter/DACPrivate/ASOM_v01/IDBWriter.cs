namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01
{
    /// <summary>
    /// Writes a data block's part of the AS object model (version 1).
    /// </summary>
    public interface IDBWriter : IBlockWriter
    {
    }
}
