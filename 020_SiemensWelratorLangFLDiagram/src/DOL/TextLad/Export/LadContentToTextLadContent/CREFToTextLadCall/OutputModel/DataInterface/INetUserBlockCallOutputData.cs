/*
 * Output record for one converted network: lists of parts, wires and references, a separate
 * network label reference and the programming language. Every member has a setter, so a builder
 * can fill or replace each list.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface
{
	using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
	using System.Collections.Generic;

	internal interface INetUserBlockCallOutputData
	{
		IList<IPartUserBlockCallBaseOutputData> Parts { get; set; }

		IList<IWireUserBlockCallOutputData> Wires { get; set; }

		IList<IReferenceUserBlockCallOutputData> References { get; set; }

		IReferenceUserBlockCallOutputData NetworkLabel { get; set; }

		ProgrammingLanguage ProgrammingLanguage { get; set; }
	}
}
