/*
 * Input data shared by call parts and instruction parts: gate, ENO disabling, comment id, and
 * lists of template cardinalities, operations, types, equations and negations. Each list matches
 * one Add method of IExchangePartLibraryElementCallConverter, and a part can hold any number of
 * entries in each.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;
	using System.Collections.Generic;

	internal interface IPartLibraryElementCallData : IPartLibraryElementCallBaseData, IPurgeDataTextLad
	{
		string Gate { get; }

		bool DisableENO { get; }

		int CommentId { get; }

		IList<ITemplateCardinalityData> TemplateCardinalities { get; }

		IList<ITemplateOperationData> TemplateOperations { get; }

		IList<ITemplateTypeData> TemplateTypes { get; }

		IList<IEquationData> Equations { get; }

		IList<INegationData> Negations { get; }
	}
}
