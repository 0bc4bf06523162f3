namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    /// <summary>
    /// The output model part, as its users call it.
    /// </summary>
    public interface IOutputModelPart
    {
    }
}
