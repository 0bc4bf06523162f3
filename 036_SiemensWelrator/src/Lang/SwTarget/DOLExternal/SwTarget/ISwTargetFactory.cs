namespace Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget
{
    /// <summary>
    /// Creates the software target of a software target id.
    /// </summary>
    public interface ISwTargetFactory
    {
        ISwTarget Create(ISwTargetId id);
    }
}
