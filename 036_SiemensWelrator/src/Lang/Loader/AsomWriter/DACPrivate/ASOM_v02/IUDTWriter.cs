using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02
{
    /// <summary>
    /// Writes a user data type of the AS object model (version 2).
    /// </summary>
    public interface IUDTWriter : IASObjectSimpleWriter
    {
        IDataAccessResult SetTypeInfo(byte[] typeInfo);
    }
}
