/*
 * Mirrors the name-to-number call part in the other direction: ChangeNumberedConToNamedCon takes a
 * pin name string and returns a bool.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.Algorithm.Interface
{
	internal interface ICallPartCREFPinNumberToPinNameAlgo
	{
		int? UId { get; }
		int? BlockInterfaceInfoIdentRefId { get; }
		IEnumerable<IConCREFPinNumberToPinNameAlgo> NegatedConnections { get; }
		IEnumerable<IConCREFPinNumberToPinNameAlgo> InvisibleConnections { get; }
		bool ChangeNumberedConToNamedCon(IConCREFPinNumberToPinNameAlgo con, string pinName);
	}
}
