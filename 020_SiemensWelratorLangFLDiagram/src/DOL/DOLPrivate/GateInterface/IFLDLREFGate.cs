using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	/// <summary> 
	/// Oberfläche für alle LREF Gates. GATES: IFLDLREFGate.cs and FLDLREF.cs. 
	/// </summary>
	internal interface IFLDLREFGate : IFLDGate
	{
		/// <summary>
		/// The gate wrapped by this LREF.
		/// </summary>
		IFLDGate InnerGate{ get; set; }
		/// <summary>
		/// Pin UIds of the call; SavePinList keeps the connections for them.
		/// </summary>
		IList<IFLDPartConnectionInternalUId> PinIds { get; set; }
		void SavePinList( IDictionary<IFLDPartConnectionInternalUId, IFLDPartConnection> list );
		/// <summary>
		/// Resolves an XML pin name to the pin UId of the call.
		/// </summary>
		IFLDPartConnectionInternalUId GetLREFCallPinID( string XmlPinname );
	}
}
