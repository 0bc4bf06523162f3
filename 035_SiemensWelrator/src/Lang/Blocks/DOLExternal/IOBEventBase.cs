namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// The obevent base, as its users call it.
    /// </summary>
    public interface IOBEventBase
    {
    }
}
