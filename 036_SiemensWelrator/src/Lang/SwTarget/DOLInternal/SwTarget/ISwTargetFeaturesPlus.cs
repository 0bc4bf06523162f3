using Siemens.Welrator.Lang.Platform.DOLInternal;

namespace Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget
{
    /// <summary>
    /// The features of the software target of a plus controller: its language level and how its
    /// type information is laid out.
    /// </summary>
    public interface ISwTargetFeaturesPlus : ISwTargetFeatures
    {
        PlcLanguageLevel TargetLanguageLevel { get; }

        bool LIDSortedConfiguredTypes { get; }

        bool CompactTypeInfo { get; }
    }
}
