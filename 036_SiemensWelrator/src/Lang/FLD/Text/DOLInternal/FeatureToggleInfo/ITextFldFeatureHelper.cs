namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.FeatureToggleInfo
{
    /// <summary>
    /// The text fld feature helper, as its users call it.
    /// </summary>
    public interface ITextFldFeatureHelper
    {
    }
}
