namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v06
{
    /// <summary>
    /// The TransformationEventWriter of the AS object model (version 6), as its users name it.
    /// </summary>
    public interface ITransformationEventWriter : ASOM_v01.IASObjectSimpleWriter
    {
        IDataAccessResult SetParameterDBnumber(ushort parameterDBNumber);
    }
}
