namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// For conveniance one interface for all the calculation approaches - make it common for all all the necessary calculation points
    /// </summary>
    interface IResolvable
    {
        /// <summary>
        /// Number of items still unresolved.
        /// </summary>
        int UnresolvedCount { get; }

        /// <summary>
        /// Tells whether every item is resolved.
        /// </summary>
        bool IsResolved { get; }

        /// <summary>
        /// Settable flag that marks the item as already checked.
        /// </summary>
        bool IsChecked { get; set; }
    }
}
