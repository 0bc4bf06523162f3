namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v05
{
    /// <summary>
    /// Writes a synchronous-cycle OB of the AS object model (version 5).
    /// </summary>
    public interface ISynchronousCycleOBWriter : ASOM_v03.ISynchronousCycleOBWriter
    {
    }
}
