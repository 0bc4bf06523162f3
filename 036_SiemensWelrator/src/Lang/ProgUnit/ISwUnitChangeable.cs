namespace Siemens.Welrator.Lang.ProgUnit
{
    /// <summary>
    /// The sw unit changeable, as its users call it.
    /// </summary>
    public interface ISwUnitChangeable
    {
    }
}
