namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02
{
    /// <summary>
    /// The es source info writer, as its users call it.
    /// </summary>
    public interface IEsSourceInfoWriter
    {
    }
}
