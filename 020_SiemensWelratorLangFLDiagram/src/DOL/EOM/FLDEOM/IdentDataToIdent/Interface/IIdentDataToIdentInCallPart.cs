/*
 * Ident data of a call part: an optional block interface ref id, call info data, and callee and
 * instance references.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentDataToIdent.Interface
{
	internal interface IIdentDataToIdentInCallPart : IIdentDataToIdentInPart
	{
		Nullable<int> BlockInterfaceInfoRefId { get; set; }

		IIdentDataEOM CallInfoData{ get; set;  }
		/// <summary>
		/// No setter; edit the operand ref id or ident data through the returned reference.
		/// </summary>
		IIdentDataToIdentInReference CalleeReference { get; }
		IIdentDataToIdentInReference InstanceReference { get; }
	}
}
