namespace Siemens.Welrator.Lang.SwTarget.DOLExternal
{
    /// <summary>
    /// The spl sw target features, as its users call it.
    /// </summary>
    public interface ISplSwTargetFeatures
    {
    }
}
