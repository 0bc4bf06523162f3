/*
 * Output view of an instruction part in a user block call, adding to the UId of the base part
 * record. It carries the EN and ENO display flags, the instruction ident ref id, the comment id,
 * the ENO disabling flag, the gate, an instance reference and five lists of template, equation and
 * negation data typed from the input model.
 */
using System.Collections.Generic;
using InstructionDI = Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface.IExchangeCallTypeReferenceUserBlockConverter;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface
{
	using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface;
	using System.Collections;
	using System.Collections.Generic;

	internal interface IInstructionCallPartUserBlockCallOutputData : IPartUserBlockCallBaseOutputData
	{
		bool IsEnPinDisplayed { get; }

		bool IsEnoPinDisplayed { get; }

		int InstructionIdentRefId { get; }

		int CommentId { get; }

		bool DisableEno { get; }

		string Gate { get; }

		/// <summary>
		/// Through the InstructionDI alias, InstanceReference is typed as the exchange interface of
		/// a call type reference, not as an output record.
		/// </summary>
		InstructionDI InstanceReference { get; }

		IList<ITemplateCardinalityData> TemplateCardinalities { get; }
		IList<ITemplateOperationData> TemplateOperations { get; }
		IList<ITemplateTypeData> TemplateTypes { get; }
		IList<IEquationData> Equations { get; }
		IList<INegationData> Negations { get; }
	}
}
