using System;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentDataToIdent.Interface
{
	/// <summary>
	/// The ident data of a reference operand.
	/// </summary>
	internal interface IIdentDataToIdentInReference
	{
		/// <summary>The uId of the usable IFLDPart implementation, not meant to be modified this way!!!</summary>
		Nullable<int> UId{ get; }
		
		/// <summary>
		/// Null while no operand is referenced.
		/// </summary>
		Nullable<int> OperandRefId { get; set; }

		IIdentDataEOM IdentData{ get; set;  }
	}
}
