/*
 * Declares a wire's nullable UId and its connections; its change method takes the target pin name
 * as a string and returns a bool.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.Algorithm.Interface
{
	internal interface IWireCREFPinNumberToPinNameAlgo
	{
		int? UId { get; }
		IEnumerable<IConCREFPinNumberToPinNameAlgo> Connections { get; }
		bool ChangeNameConToNumberedCon(IConCREFPinNumberToPinNameAlgo con, string pinName);
	}
}
