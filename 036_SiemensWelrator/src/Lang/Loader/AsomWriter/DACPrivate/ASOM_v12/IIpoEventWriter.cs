namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v12
{
    /// <summary>
    /// Writes an ipo event of the AS object model (version 12): adds the number of cores its servo calculation runs on.
    /// </summary>
    public interface IIpoEventWriter : ASOM_v09.IIpoEventWriter
    {
        IDataAccessResult SetIpoServoNumberCores(ushort numberOfCores);
    }
}
