namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataInterface
{
    /// <summary>
    /// Output form of a reference; TextLadOperand is meaningful only when the reference is a
    /// network label.
    /// </summary>
    internal interface IReferenceLibraryElementCallOutputData
    {
        /// <summary>
        /// gets the uid of this reference
        /// </summary>
        int UId { get; }

        /// <summary>
        /// gets the Network label name, valid only for a network label
        /// </summary>
        string TextLadOperand { get; }
    }
}
