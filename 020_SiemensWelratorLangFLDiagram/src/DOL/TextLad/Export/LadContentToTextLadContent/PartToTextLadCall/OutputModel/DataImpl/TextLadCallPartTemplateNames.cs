namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl
{
    /// <summary>
    /// The types of the template values of a text LAD call part: beside the type templates
    /// ("TypeTemplate", which the rung writer merges into one entry), the template values the part
    /// lists as attributes (cardinalities, operations).
    /// </summary>
    internal static class TextLadCallPartTemplateNames
    {
        public const string ATTRIBUTE = "Attribute";
    }
}
