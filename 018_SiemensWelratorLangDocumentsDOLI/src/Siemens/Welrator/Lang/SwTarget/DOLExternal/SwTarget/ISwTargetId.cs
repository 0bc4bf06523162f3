namespace Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget
{
    /// <summary>
    /// Identifies a software target (a PLC's program); used as a key, so implementations compare by
    /// value.
    /// </summary>
    public interface ISwTargetId
    {
    }
}
