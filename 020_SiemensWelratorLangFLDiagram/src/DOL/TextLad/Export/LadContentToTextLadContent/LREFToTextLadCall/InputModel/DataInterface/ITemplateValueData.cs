/*
 * Read-only key, value and type triple for one template value of a text LAD call part.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	internal interface ITemplateValueData
	{
		string Key { get; }
		string Value { get; }
		string Type { get; }
	}
}
