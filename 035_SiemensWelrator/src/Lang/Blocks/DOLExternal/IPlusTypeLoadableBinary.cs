namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// The plus type loadable binary, as its users call it.
    /// </summary>
    public interface IPlusTypeLoadableBinary
    {
    }
}
