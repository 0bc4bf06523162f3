namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base
{
    using System;

    using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.Extensions;

    using Framework;

    using PlcLanguages.BlockLogic;

    /// <summary>
    /// The STL Analysis implementation of <see cref="IAnalyzerStatement"/>.
    /// </summary>
    internal class StlAnalyzerStatement : IAnalyzerStatement
    {
        /// <summary>
        /// The awl statement.
        /// </summary>
        private readonly IAwlStatement m_AwlStatement;

        /// <summary>
        /// The compile unit ID.
        /// </summary>
        private readonly int m_CompileUnitId;

        /// <summary>
        /// Initializes a new instance of the <see cref="StlAnalyzerStatement" /> class.
        /// </summary>
        /// <param name="awlStatement">Awl statement.</param>
        /// <param name="compileUnitId">ID of the compile unit the statement belongs to.</param>
        /// <exception cref="System.ArgumentNullException">Is thrown if <paramref name="awlStatement" /> is null.</exception>
        public StlAnalyzerStatement(IAwlStatement awlStatement, int compileUnitId)
        {
            // The compile unit ID is taken as given; only the statement is checked.
            if (awlStatement == null)
            {
                throw new ArgumentNullException(nameof(awlStatement));
            }

            m_CompileUnitId = compileUnitId;
            m_AwlStatement = awlStatement;
        }

        /// <summary>
        /// Gets the UID of the statement.
        /// </summary>
        /// <value>
        /// The UID of the statement.
        /// </value>
        public int Uid => m_AwlStatement.UId;

        /// <summary>
        /// Gets the reference/ID of the compile unit the statement belongs to.
        /// </summary>
        /// <value>
        /// The reference/ID of the compile unit the statement belongs to.
        /// </value>
        public int CompileUnitId => m_CompileUnitId;

        /// <summary>
        /// Gets the display string of the statement. Might contain a prefix/indent and the UID.
        /// </summary>
        /// <value>
        /// The display string of the statement. Might contain a prefix/indent and the UID.
        /// </value>
        public string DisplayString
        {
            get
            {
                // Empty-line statements show as an empty string, without the UID prefix, so they
                // do not clutter listings.
                if (m_AwlStatement.Operation == PlcLanguages.PLInterface.AwlOperator.L_KH_LEER)
                {
                    return string.Empty;
                }

                // Example: UID 12 gives "12: " followed by the statement text.
                return $"{this.Uid}: {GetStatementString()}";
            }
        }

        /// <summary>
        /// Gets a value indicating whether this statement is code relevant. (will there be generated code in this statement...)
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is code relevant; otherwise, <c>false</c>.
        /// </value>
        public bool IsCodeRelevant => m_AwlStatement.IsCodeRelevant();

        /// <inheritdoc />
        /// Returns SectionLanguage.Stl.
        public SectionLanguage Language => SectionLanguage.Stl;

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
            // Same double cast as in the FLD wrapper: a TStatement the awl statement does not
            // implement throws InvalidCastException.
            return (TStatement)(object)m_AwlStatement;
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString() => DisplayString;

        /// <summary>
        /// Gets the statement string.
        /// </summary>
        /// <returns>The statement string.</returns>
        private string GetStatementString()
        {
            return m_AwlStatement.GetStatementString();
        }
    }
}
