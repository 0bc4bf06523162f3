namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03
{
    /// <summary>
    /// The SynchronousCycleEventWriter of the AS object model (version 3), as its users name it.
    /// </summary>
    public interface ISynchronousCycleEventWriter : ASOM_v01.IASObjectSimpleWriter
    {
    }
}
