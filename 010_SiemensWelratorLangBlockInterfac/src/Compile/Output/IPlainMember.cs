namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output
{
    /// <summary>
    /// The plain member, as its users call it.
    /// </summary>
    public interface IPlainMember
    {
    }
}
