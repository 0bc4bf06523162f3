namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate
{
    using Siemens.Welrator.Lang.Block.SharedPartUtilities.Internal;
    using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.IdentData;

    /// <summary>
    /// Updates an FLD call part after the callee block or its interface has changed.
    /// </summary>
    internal interface IFLDCallPartUpdater
    {
        /// <summary>
        /// It reapplies the renamed instruction reference for a CodeBlock's or a BlockInterface's ident
        /// </summary>
        /// <param name="part">The peer of the current FLD call part</param>
        /// <param name="callPartIdentInfoToUpdate">The Ident properties of either a changed CodeBlock or the belonging BlockInterface.</param>
        /// <returns>Returns a bool which indicates successful (true) or unsuccessful (false) execution</returns>
        bool UpdateCodeBlockAndBlockInterfaceReference(
            IFLDNetUpdatePart part,
            ICallPartIdentInfo callPartIdentInfoToUpdate);
    }
}
