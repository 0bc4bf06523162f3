using Siemens.Welrator.Lang.FLD.Text.DOLInternal.FeatureToggleInfo;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.InstructionLib;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text
{
    /// <summary>
    /// A helper class which creates the feature toggle info and the part info for a given compile unit.
    /// </summary>
    public class TextFldFeatureHelper : ITextFldFeatureHelper
    {
        /// <summary>
        /// May be null; it is handed on to every part info created without a check.
        /// </summary>
        private readonly ICompileUnit m_CompileUnit;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextFldFeatureHelper"/> class.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        public TextFldFeatureHelper(ICompileUnit compileUnit)
        {
            this.m_CompileUnit = compileUnit;
        }

        /// <summary>
        /// Creates the feature toggle info.
        /// </summary>
        /// <returns>The feature toggle info that was created.</returns>
        public IFeatureToggleInfo CreateFeatureToggleInfo()
        {
            // A new toggle info on each call; its answers are read from the global switches at
            // call time, not stored.
            return new FeatureToggleInfo();         
        }

        /// <summary>
        /// Create a TextFldPartInfo.
        /// </summary>
        /// <returns>The TextFldPartInfo that was created.</returns>
        public ITextFldPartInfo CreateTextFldPartInfo()
        {
            // Each part info gets the compile unit given at construction.
            return new TextFldPartInfo(m_CompileUnit);
        }
    }
}
