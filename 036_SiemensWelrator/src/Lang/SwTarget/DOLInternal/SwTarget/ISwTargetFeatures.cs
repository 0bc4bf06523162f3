namespace Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget
{
    /// <summary>
    /// The sw target features, as its users call it.
    /// </summary>
    public interface ISwTargetFeatures
    {
    }
}
