using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser;

namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.FeatureToggleInfo
{
    /// <summary>
    /// The text fld feature helper, as its users call it.
    /// </summary>
    public interface ITextFldFeatureHelper
    {
        /// <summary>The part info of the compile unit the parser reads for.</summary>
        ITextFldPartInfo CreateTextFldPartInfo();
    }
}
