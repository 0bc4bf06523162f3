using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentToIdentData.Interface
{
	/// <summary>
	/// A part that calls a code block, carrying the callee and instance references alongside the
	/// call info.
	/// </summary>
	internal interface IIdentToIdentDataInCallPart : IIdentToIdentDataInPart
	{
		// full idents: Are set for DB instance parts without sharedDB
		//              Are set for FB instance parts with    sharedDB
		int? BlockInterfaceInfoRefId { get; set; }
		/// <summary>
		/// Call info ident data held for this part; it goes with BlockInterfaceInfoRefId above.
		/// </summary>
		IIdentDataEOM CallInfoData { get; set; }

		/// <summary>
		/// Reference to the called block; its UId is expected to match this part's UId.
		/// </summary>
		IIdentToIdentDataInReference CalleeReference { get; }
		IIdentToIdentDataInReference InstanceReference { get; }
	}
}
