namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03
{
    /// <summary>
    /// Writes a synchronous-cycle OB of the AS object model (version 3): allowed process image partitions and cacf.
    /// </summary>
    public interface ISynchronousCycleOBWriter : ASOM_v01.IASObjectSimpleWriter
    {
        IDataAccessResult SetAllowedPips(byte[] pips);

        IDataAccessResult SetCacf(ushort cacf);

        IDataAccessResult SetSynchronousCycleEvent(uint eventRid);
    }
}
