using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// Graph-specific capability queries on top of the general feature set; callers branch on these
    /// before using runtime-dependent features.
    /// </summary>
    public interface IGraphFeatureSet : IFeatureSet
    {
        /// <summary>
        /// Tells whether pre-connections are allowed inside permanent operations for this target.
        /// </summary>
        bool IsPreConnectionInPermOpSupported();
        bool IsUsingNewRuntime();
        /// <summary>
        /// Signalize if target uses the new built-ins of the runtime.
        /// </summary>
        bool SupportsNewALBuiltIns();
    }
}
