namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v05
{
    /// <summary>
    /// The ContainerChangesWriter of the AS object model (version 5), as its users name it.
    /// </summary>
    public interface IContainerChangesWriter : ASOM_v01.IASObjectSimpleWriter
    {
        IDataAccessResult SetObjectsSignature(System.Collections.Generic.IDictionary<uint, byte[]> objectsSignature);
    }
}
