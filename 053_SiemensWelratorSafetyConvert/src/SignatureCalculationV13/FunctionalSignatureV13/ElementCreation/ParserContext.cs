using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
    /// Parser state for one code block: the fixed block element, the visible variables, and the
    /// basic block that changes as parsing goes on.
    /// </summary>
    internal class ParserContext<TKey> : IParserContext<TKey>
    {
        /// <summary>
        /// Gibt das Blockelement zurück, welches vom Parser beim Snytaxbaumwalk als aktuell verarbeitendes Blockelement angesehen wird.
        /// </summary>
        public ICodeBlockFunctionalElement CurrentBlockElement { get; }

        /// <summary>
        /// Gibt die Liste der aktuellen, für den Parser sichtbaren Variablen zurück
        /// </summary>
        public VariablesScope<TKey> VariablesScope { get; }

        /// <summary>
        /// Der aktuelle BasicBlock des zu parsenden Codes.
        /// </summary>
        public IBasicBlock<IFunctionalElement> CurrentBasicBlock { get; set; }

        /// <summary>
        /// Erzeugt einen neuen ParserContext mit den gegebenen Parametern.
        /// </summary>
        /// <param name="codeBlockFunctionalElement">Das Blockelement</param>
        /// <param name="variablesScope">Der Sichtbarkeitsbereich mit sichtbaren Variablen</param>
        public ParserContext(ICodeBlockFunctionalElement codeBlockFunctionalElement, VariablesScope<TKey> variablesScope)
        {
            if (codeBlockFunctionalElement == null)
            {
                throw new ArgumentNullException(nameof(codeBlockFunctionalElement));
            }
            if (variablesScope == null)
            {
                throw new ArgumentNullException(nameof(variablesScope));
            }
            CurrentBlockElement = codeBlockFunctionalElement;
            VariablesScope = variablesScope;
        }
    }
}
