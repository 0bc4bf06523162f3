namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface
{
    /// <summary>
    /// Cardinality of a template variable.
    /// </summary>
    internal interface ITemplateCardinalityData : ITemplateBaseData
    {
        /// <summary>
        ///  gets the cardinality of the variable
        /// </summary>
        int Cardinality { get; }
    }
}
