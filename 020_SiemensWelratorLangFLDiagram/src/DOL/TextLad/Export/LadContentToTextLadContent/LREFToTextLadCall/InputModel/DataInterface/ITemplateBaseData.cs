/*
 * Base of the template settings, naming the template variable that a setting applies to.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	internal interface ITemplateBaseData
	{
		string VariableName { get; }
	}
}
