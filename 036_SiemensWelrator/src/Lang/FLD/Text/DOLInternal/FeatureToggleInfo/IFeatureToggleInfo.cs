namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.FeatureToggleInfo
{
    /// <summary>
    /// The feature toggles that the text network parser takes into account.
    /// </summary>
    public interface IFeatureToggleInfo
    {
    }
}
