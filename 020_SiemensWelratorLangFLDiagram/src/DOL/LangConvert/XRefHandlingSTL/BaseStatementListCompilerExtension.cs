namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefHandlingSTL
{
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// Thin wrappers that build a new XRefSTL over the compiler for each call and hand the
    /// container to it.
    /// </summary>
    internal static class BaseStatementListCompilerExtension
    {
        /// <summary>
        /// Creates the XRef from reference locations.
        /// </summary>
        /// <param name="baseStatementListCompilerInternal">The base statement list compiler internal.</param>
        public static bool CreateXRefFromReferenceLocations(this IAwlStatementCompilerInternal baseStatementListCompilerInternal, IXRefContainerForLanguageConvert xRefContainer)
        {
            // The returned flag comes straight from XRefSTL.CreateXRefFromReferenceLocations.
            var baseStatementListCompilerXRef = new XRefSTL(baseStatementListCompilerInternal);
            return baseStatementListCompilerXRef.CreateXRefFromReferenceLocations(xRefContainer);
        }

        /// <summary>
        /// Deletes XRef reference locations.
        /// </summary>
        /// <param name="baseStatementListCompilerInternal">The base statement list compiler internal.</param>
        public static void DeleteXRefLocations(this IAwlStatementCompilerInternal baseStatementListCompilerInternal, IXRefContainerForLanguageConvert xRefContainer)
        {
            var baseStatementListCompilerXRef = new XRefSTL(baseStatementListCompilerInternal);
            baseStatementListCompilerXRef.DeleteXRefLocations(xRefContainer);
        }
    }
}
