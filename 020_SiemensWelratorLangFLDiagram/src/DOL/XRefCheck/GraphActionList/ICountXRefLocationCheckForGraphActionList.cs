namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.GraphActionList
{
    using System.Diagnostics.CodeAnalysis;

    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    using Siemens.Welrator.PlcLanguages.Consistency.XRef;

    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;

    #region Public interface
    // API -------------------------------------------------------------------------------------------

    /// <summary>
    /// Interface for the check of the cross-reference locations of a graph.
    /// </summary>
    public interface ICountXRefLocationCheckForGraphActionList
    {
        /// <summary>
        /// Checks xref number in comparison with pin types for a FLGraph 
        /// </summary>
        /// <param name="compileUnit">Compile unit.</param>
        /// <param name="identManager">The ident manager.</param>
        /// <param name="blockLogicExtractionInterface">The block logic extraction interface.</param>
        /// <param name="xRefOwner">THe xref owner.</param>
        /// <param name="blockRequiresCompile">Does the block have a compile requirement.</param>
        /// <param name="repair">Repair problem.</param>
        /// <param name="message">The logged message.</param>
        /// <returns>True if fixed.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "xref",
            Justification = "Explicit signatures of identifier xref in database.")]
        bool Check(ICompileUnit compileUnit,
                    IIdentManager identManager,
                    IBlockLogicExtractionInterface blockLogicExtractionInterface,
                    IXRefOwner xRefOwner,
                    bool blockRequiresCompile,
                    bool repair,
                    out string message);
    }
    #endregion
}
