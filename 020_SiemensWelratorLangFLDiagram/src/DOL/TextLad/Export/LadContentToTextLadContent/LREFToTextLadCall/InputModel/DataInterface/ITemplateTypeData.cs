/*
 * Template setting that gives a variable its type as an ISplSwType, with a flag marking that type
 * as automatic.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

	internal interface ITemplateTypeData : ITemplateBaseData
	{
		ISplSwType SplSwType { get; }

		bool IsAuto { get; }
	}
}
