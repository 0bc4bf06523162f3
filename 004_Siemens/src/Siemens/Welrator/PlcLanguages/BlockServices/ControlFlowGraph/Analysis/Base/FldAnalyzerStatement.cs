namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base
{
    using System;

    using Framework;

    using Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

    /// <summary>
    /// The FBD Analysis implementation of <see cref="IAnalyzerStatement"/>.
    /// </summary>
    internal class FldAnalyzerStatement : IAnalyzerStatement
    {
        /// <summary>
        /// The FLD-Part.
        /// </summary>
        private readonly IFLDPart m_Part;

        /// <summary>
        /// Initializes a new instance of the <see cref="FldAnalyzerStatement" /> class.
        /// </summary>
        /// <param name="part">FLD-Part.</param>
        /// <exception cref="System.ArgumentNullException">Is thrown if <paramref name="part" /> is null.</exception>
        public FldAnalyzerStatement(IFLDPart part)
        {
            // The part is the only state; every property reads through it, so a null part would
            // fail on first access rather than here.
            if (part == null)
            {
                throw new ArgumentNullException(nameof(part));
            }

            m_Part = part;
        }

        /// <summary>
        /// Gets the UID of the statement.
        /// </summary>
        /// <value>
        /// The UID of the statement.
        /// </value>
        public int Uid => m_Part.UId;

        /// <summary>
        /// Gets the reference/ID of the compile unit the statement belongs to.
        /// </summary>
        /// <value>
        /// The reference/ID of the compile unit the statement belongs to.
        /// </value>
        public int CompileUnitId => m_Part.Net.Dependency.CompileUnit.RefID;

        /// <summary>
        /// Gets the display string of the statement. Might contain a prefix/indent and the UID.
        /// </summary>
        /// <value>
        /// The display string of the statement. Might contain a prefix/indent and the UID.
        /// </value>
        public string DisplayString => m_Part.GateName;

        /// <summary>
        /// Gets a value indicating whether this statement is code relevant.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is code relevant; otherwise, <c>false</c>.
        /// </value>
        public bool IsCodeRelevant => true;

        /// <inheritdoc />
        /// Returns SectionLanguage.Fld.
        public SectionLanguage Language => SectionLanguage.Fld;

        /// <summary>
        /// Gets the language specific representation of the statement.
        /// </summary>
        /// <typeparam name="TStatement">Language specific type of the statement.</typeparam>
        /// <returns>
        /// The language specific representation.
        /// </returns>
        public TStatement GetLanguageSpecificRepresentation<TStatement>()
            where TStatement : class
        {
            // The double cast through object lets any reference type compile; asking for a type
            // the part does not implement throws InvalidCastException at run time.
            return (TStatement)(object)m_Part;
        }
    }
}
