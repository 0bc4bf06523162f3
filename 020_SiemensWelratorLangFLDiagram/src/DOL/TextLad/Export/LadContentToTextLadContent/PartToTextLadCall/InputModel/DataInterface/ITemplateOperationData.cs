namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface
{
    /// <summary>
    /// Operation chosen for a template variable.
    /// </summary>
    internal interface ITemplateOperationData : ITemplateBaseData
    {
        /// <summary>
        /// gets the operation of the variable
        /// </summary>
        string Operation { get; }
    }
}
