/*
 * Mutable key, value and type triple for one template value; the factory passes an empty Type when
 * none is given.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface
{
	internal interface ITemplateValueData
	{
		string Key { get; set; }
		string Value { get; set; }
		string Type { get; set; }
	}
}
