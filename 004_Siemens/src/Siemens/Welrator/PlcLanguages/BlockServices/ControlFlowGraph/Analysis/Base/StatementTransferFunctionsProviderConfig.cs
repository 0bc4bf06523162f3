namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base
{
    using Framework;
    using Framework.Config;

    /// <summary>
    /// Provides section language specific <see cref="IStatementTransferFunctionsProvider{TValueSet}"/> implementations for use in GEN/KILL set calculations.
    /// </summary>
    /// <typeparam name="TValueSet">The value-/resultset type.</typeparam>
    internal class StatementTransferFunctionsProviderConfig<TValueSet> : IStatementTransferFunctionsProviderConfig<TValueSet>
    {
        /// <summary>
        /// Language lookup for all Statement transfer function providers.
        /// </summary>
        private readonly SectionLanguageLookup<IStatementTransferFunctionsProvider<TValueSet>> m_ProvidersLookUp;

        /// <summary>
        /// Initializes a new instance of the <see cref="StatementTransferFunctionsProviderConfig{TValueSet}" /> class.
        /// </summary>
        /// <param name="fld">The statement transfer function provider for FLD sections.</param>
        /// <param name="stl">The statement transfer function provider for STL sections.</param>
        /// <param name="brivobex">The  statement transfer function provider for statements in BRIVOBEX sections.</param>
        public StatementTransferFunctionsProviderConfig(
            IStatementTransferFunctionsProvider<TValueSet> fld,
            IStatementTransferFunctionsProvider<TValueSet> stl,
            IStatementTransferFunctionsProvider<TValueSet> brivobex)
        {
            // Graph is always null here, so asking for the Graph language returns null instead of
            // throwing; callers must check before use.
            this.m_ProvidersLookUp = new SectionLanguageLookup<IStatementTransferFunctionsProvider<TValueSet>>(fld, stl, brivobex, null);
        }

        /// <inheritdoc />
        public IStatementTransferFunctionsProvider<TValueSet> GetStatementTransferFunctionsProvider(SectionLanguage sectionLanguage)
        {
            // Throws InvalidEnumArgumentException for values outside Fld, Graph, Brivobex and Stl.
            return this.m_ProvidersLookUp.Get(sectionLanguage);
        }
    }
}
