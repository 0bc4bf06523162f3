using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    /// <summary>
    /// Allows preprocessing of OpenEditorContext
    /// see IEditorCommandProvider
    /// </summary>
    public interface IOpenEditorContextPreprocessor
    {
        /// <summary>
        /// Passed by ref, so a preprocessor may replace the whole context, not only change it.
        /// </summary>
        void PreprocessOpenEditorContext(ref OpenEditorContext openEditorContext);
    }
}
