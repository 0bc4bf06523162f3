namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    using System;

    using BlockHandling.DOLExternal;

    /// <summary>
    /// Store for the language convert of the FLD blocks debug information that are valid after the conversion.
    /// </summary>
    public interface IFLDBlockBracketForLanguageConvertOfDebugInfo : IDisposable
    {
        #region interface properties

        /// <summary>
        /// Some language convert processes are not interested in cross compiled debug information and must be sure not to have them.
        /// </summary>
        bool DebugInformationCrossCompileIsActive { get; }
        #endregion
    }

    /// <summary>
    /// Creates the bracket used while converting a block from one language into another; the
    /// bracket is IDisposable, so dispose it when the conversion ends.
    /// </summary>
    public interface IFLDBlockBracketForLanguageConvertOfDebugInfoFactory
    {
        #region interface methods

        /// <summary>
        /// Create a new instance from the FLDBlockBracketForLanguageConvertOfDebugInfo.
        /// </summary>
        /// <param name="convertFromLanguage">The language to convert from.</param>
        /// <param name="convertToLanguage">The language to convert to.</param>
        /// <returns>A new instance from the FLDBlockBracketForLanguageConvertOfDebugInfo.</returns>
        /// <exception cref="ArgumentOutOfRangeException">thrown if an not supported language convert is set</exception>
        IFLDBlockBracketForLanguageConvertOfDebugInfo GetNewFLDBlockBracketForLanguageConvertOfDebugInfo(ProgrammingLanguage convertFromLanguage, ProgrammingLanguage convertToLanguage);
        #endregion
    }
}
