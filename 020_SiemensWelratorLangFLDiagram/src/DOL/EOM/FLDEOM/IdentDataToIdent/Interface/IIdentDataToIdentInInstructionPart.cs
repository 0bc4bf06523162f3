/*
 * Ident data of an instruction part: an optional instruction ident ref id, instruction data, and
 * an instance reference.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentDataToIdent.Interface
{
	internal interface IIdentDataToIdentInInstructionPart : IIdentDataToIdentInPart
	{
		Nullable<int> InstructionIdentRefId { get; set; }

		IIdentDataEOM InstructionData{ get; set;  }

		/// <summary>
		/// Unlike on call parts, this reference has a setter.
		/// </summary>
		IIdentDataToIdentInReference InstanceReference { get; set; }
	}
}
