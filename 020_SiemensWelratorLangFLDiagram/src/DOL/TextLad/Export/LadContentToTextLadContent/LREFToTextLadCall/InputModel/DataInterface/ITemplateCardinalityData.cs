/*
 * Template setting that gives one template variable an integer cardinality.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	internal interface ITemplateCardinalityData : ITemplateBaseData
	{
		int Cardinality { get; }
	}
}
