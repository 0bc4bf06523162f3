namespace Siemens.Welrator.Lang.ProgUnit.DOLExternal
{
    /// <summary>
    /// The sw unit base, as its users call it.
    /// </summary>
    public interface ISwUnitBase
    {
    }
}
