namespace Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget
{
    /// <summary>
    /// The features of the software target of a classic controller.
    /// </summary>
    public interface ISwTargetFeaturesClassic : ISwTargetFeatures
    {
    }
}
