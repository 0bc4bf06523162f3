/*
 * Declares a call part used when turning pin names into pin numbers. It exposes nullable ids, its
 * negated and invisible connections, and a bool-returning method that changes a named connection
 * into a numbered one.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.Algorithm.Interface
{
	internal interface ICallPartCREFPinNameToPinNumberAlgo
	{
		int? UId { get; }
		int? BlockInterfaceInfoIdentRefId { get; }
		IEnumerable<IConCREFPinNameToPinNumberAlgo> NegatedConnections { get; }
		IEnumerable<IConCREFPinNameToPinNumberAlgo> InvisibleConnections { get; }
		bool ChangeNameConToNumberedCon(IConCREFPinNameToPinNumberAlgo con, int pinNumber);
	}
}
