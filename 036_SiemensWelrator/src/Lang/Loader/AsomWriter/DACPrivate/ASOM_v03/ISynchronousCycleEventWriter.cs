namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03
{
    /// <summary>
    /// The SynchronousCycleEventWriter of the AS object model (version 3), as its users name it.
    /// </summary>
    public interface ISynchronousCycleEventWriter : ASOM_v01.IASObjectSimpleWriter
    {
        IDataAccessResult SetDataCycleFactor(ushort dataCycleFactor);

        IDataAccessResult SetIOsystemNumber(uint ioSystemNumber);

        IDataAccessResult SetTCAStart(uint tcaStart);

        IDataAccessResult SetTCAValid(uint tcaValid);

        IDataAccessResult SetThreshold(byte threshold);
    }
}
