namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v09
{
    /// <summary>
    /// The IpoEventWriter of the AS object model (version 9), as its users name it.
    /// </summary>
    public interface IIpoEventWriter : ASOM_v01.IASObjectSimpleWriter
    {
        IDataAccessResult SetCamCpuNumber(ushort cpuNumber);
    }
}
