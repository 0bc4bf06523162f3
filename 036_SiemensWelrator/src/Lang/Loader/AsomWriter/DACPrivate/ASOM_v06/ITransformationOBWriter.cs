namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v06
{
    /// <summary>
    /// The TransformationOBWriter of the AS object model (version 6), as its users name it.
    /// </summary>
    public interface ITransformationOBWriter : ASOM_v01.IASObjectSimpleWriter
    {
        IDataAccessResult SetTransformationEvent(uint eventRid);
    }
}
