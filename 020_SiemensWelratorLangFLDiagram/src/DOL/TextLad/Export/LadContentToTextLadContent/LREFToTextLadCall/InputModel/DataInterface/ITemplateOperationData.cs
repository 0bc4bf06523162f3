/*
 * Template setting that assigns an operation string to a template variable.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	internal interface ITemplateOperationData : ITemplateBaseData
	{
		string Operation { get; }
	}
}
