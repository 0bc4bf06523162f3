namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// The first level member, as its users call it.
    /// </summary>
    public interface IFirstLevelMember
    {
    }
}
