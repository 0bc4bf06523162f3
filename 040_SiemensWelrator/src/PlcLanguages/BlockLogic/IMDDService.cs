using System;

using Siemens.Welrator.Lang.Toolbox.BlockCompiler;
using Siemens.Welrator.PlcLanguages.Mc7Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.PgBlockEditor;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Dispose and Release both end the override.
    /// </summary>
    public interface IMddFeatureOverride : IDisposable
    {
        void Release();
    }

    /// <summary>
    /// Features that can be overriden.
    /// </summary>
    public enum MddFeature
    {
        /// <summary>
        /// The maximal ES language level supported.
        /// </summary>
        ESLanguageLevel,

        /// <summary>
        /// The maximal ES functionality level supported.
        /// </summary>
        ESFunctionalityLevel,

        /// <summary>
        /// Further levels that can be overridden.
        /// </summary>
        TargetLanguageLevel,

        KHPLevel
    }
}
