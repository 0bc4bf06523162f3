namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.FeatureToggleInfo
{
    /// <summary>
    /// The text fld parser, as its users call it.
    /// </summary>
    public interface ITextFldParser
    {
    }
}
