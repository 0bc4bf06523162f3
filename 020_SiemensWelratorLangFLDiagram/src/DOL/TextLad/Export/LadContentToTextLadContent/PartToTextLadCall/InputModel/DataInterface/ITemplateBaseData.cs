namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface
{
    /// <summary>
    /// Template entries are keyed by variable name.
    /// </summary>
    internal interface ITemplateBaseData
    {
        /// <summary>
        /// gets the name of the variable
        /// </summary>
        string Name { get; }
    }
}
