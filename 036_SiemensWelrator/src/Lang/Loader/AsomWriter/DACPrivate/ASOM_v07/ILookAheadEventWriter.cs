namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v07
{
    /// <summary>
    /// The LookAheadEventWriter of the AS object model (version 7), as its users name it.
    /// </summary>
    public interface ILookAheadEventWriter : ASOM_v01.IASObjectSimpleWriter
    {
        IDataAccessResult SetCalculationLoad(ushort calculationLoad);

        IDataAccessResult SetCpuNumber(ushort cpuNumber);
    }
}
