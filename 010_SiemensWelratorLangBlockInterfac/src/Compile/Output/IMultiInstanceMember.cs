namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output
{
    /// <summary>
    /// The multi instance member, as its users call it.
    /// </summary>
    public interface IMultiInstanceMember
    {
    }
}
