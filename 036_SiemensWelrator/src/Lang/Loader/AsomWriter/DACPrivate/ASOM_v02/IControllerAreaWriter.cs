using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02
{
    /// <summary>
    /// Writes a controller area of the AS object model (version 2).
    /// </summary>
    public interface IControllerAreaWriter : IASObjectSimpleWriter
    {
    }
}
