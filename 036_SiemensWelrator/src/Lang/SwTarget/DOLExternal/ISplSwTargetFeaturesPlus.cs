namespace Siemens.Welrator.Lang.SwTarget.DOLExternal
{
    /// <summary>
    /// The features of a software target of a plus PLC.
    /// </summary>
    public interface ISplSwTargetFeaturesPlus : ISplSwTargetFeatures
    {
    }
}
