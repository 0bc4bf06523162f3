namespace Siemens.Welrator.Lang.Debug.DOL
{
    /// <summary>
    /// The tis trace result buffer, as its users call it.
    /// </summary>
    public interface ITisTraceResultBuffer
    {
    }
}
