/*
 * Declares a wire with a nullable UId and its connections, plus a bool-returning method that gives
 * a named connection a pin number.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.Algorithm.Interface
{
	internal interface IWireCREFPinNameToPinNumberAlgo
	{
		int? UId { get; }
		IEnumerable<IConCREFPinNameToPinNumberAlgo> Connections { get; }
		bool ChangeNameConToNumberedCon(IConCREFPinNameToPinNumberAlgo con, int pinNumber);
	}
}
