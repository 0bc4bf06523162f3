using System;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Common interface for "Openness BRIVOBEX Support".
    /// </summary>
    internal interface ISCLOpennessSupport
    {
        /// <summary>
        /// Use this method to prepare the export/import with a compile unit.
        /// </summary>
        /// <param name="compileUnit">Compile unit.</param>
        /// <returns>True if compile unit could be set.</returns>
        bool LoadCompileUnit(ICompileUnit compileUnit);

        /// <summary>
        /// Compile unit.
        /// </summary>
        ICompileUnit CompileUnit
        {
            // Holds what LoadCompileUnit accepted. Check that method's return value before relying
            // on this, and call ReleaseCompileUnit when the export is done.
            get;
        }

        /// <summary>
        /// Clean up an exported compile unit.
        /// </summary>
        void ReleaseCompileUnit();

        /// <summary>
        /// Converts an intermediate FLD XML structure into an openness tree.
        /// </summary>
        void CreateOpennessTree();

        /// <summary>
        /// Root OpenessNode.
        /// </summary>
        ISCLOpennessNode Root
        {
            // Root of the tree that CreateOpennessTree builds from the intermediate FLD XML, so
            // read it after that call.
            get;
        }

        /// <summary>
        /// All XML plain text.
        /// </summary>
        string PlainText
        {
            // Text form of the whole unit; Import takes text in the other direction.
            get;
        }

        /// <summary>
        /// Import plain text.
        /// </summary>
        /// <param name="importText">Text.</param>
        /// <returns>True if import was positive.</returns>
        bool Import(String importText);

        /// <summary>
        /// Check if text is valid.
        /// </summary>
        /// <param name="text">Text.</param>
        /// <returns>True if token text was valid.</returns>
        bool IsValidTokenText(String text);

        /// <summary>
        /// True if name is equal to brivobex built-in function.
        /// </summary>
        /// <param name="name">Name to check.</param>
        /// <returns>True if name is builtin function.</returns>
        bool IsBuiltInFunction(String name);

        /// <summary>
        /// Decorate name with quotes.
        /// </summary>
        /// <param name="name">Name to decorate.</param>
        /// <returns>Decorated name.</returns>
        String DecorateGlobalName(String name);

        /// <summary>
        /// Decorate local variable with quotes.
        /// </summary>
        /// <param name="name">Name to decorate.</param>
        /// <param name="withAdditionalQuotes">True, if export should create additional quotes</param>
        /// <returns>Decorated name.</returns>
        String DecorateLocalName(String name, bool withAdditionalQuotes = false);

        /// <summary>
        /// Decorate member depending on type.
        /// </summary>
        /// <param name="name">Name to decorate.</param>
        /// <param name="withAdditionalHash">True, if export should create an additional hash prefix.</param>
        /// <param name="withAdditionalQuotes">True, if export should create additional quotes.</param>
        /// <returns>Decorated name.</returns>
        String DecorateMember(String name, bool withAdditionalHash = false, bool withAdditionalQuotes = false);

        /// <summary>
        /// Decorate a label.
        /// </summary>
        /// <param name="name">Name to decorate.</param>
        /// <param name="withAdditionalQuotes">True, if export should create additional quotes.</param>
        /// <returns>Decorated name.</returns>
        String DecorateLabel(String name, bool withAdditionalQuotes = false);

        /// <summary>
        /// Decorate a parameter.
        /// </summary>
        /// <param name="name">Name to decorate.</param>
        /// <param name="withAdditionalQuotes">True, if export should create additional quotes.</param>
        /// <returns>Decorated name.</returns>
        String DecorateParameter(String name, bool withAdditionalQuotes = false);

        /// <summary>
        /// Maximum number of blanks per node.
        /// </summary>
        int MaxNumBlanksPerNode
        {
            // Limit that applies to ISCLOpennessNode.NumBlanks.
            get;
        }

        /// <summary>
        /// Maximum number of lines per node.
        /// </summary>
        int MaxNumLinesPerNode
        {
            // Limit that applies to ISCLOpennessNode.NumLines of one node.
            get;
        }

        /// <summary>
        /// Maximum number of characters per line.
        /// </summary>
        int MaxCharsPerLine
        {
            // Counted in characters per line, not per node or block.
            get;
        }

        /// <summary>
        /// Maximum number of lines per block.
        /// </summary>
        int MaxLinesPerBlock
        {
            // Counts the lines of the whole block, unlike MaxNumLinesPerNode, which counts the
            // lines of a single node.
            get;
        }

        /// <summary>
        /// MLC support.
        /// </summary>
        ISCLOpennessMLCSupport MlcSupport
        {
            // Hands out MLC-IDs and stores the per-culture texts for each ID, as used by
            // multilingual comment nodes.
            get;
        }
    }
}
