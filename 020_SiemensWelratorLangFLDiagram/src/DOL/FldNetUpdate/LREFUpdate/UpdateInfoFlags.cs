/*
 * Flags with power-of-two values, so several actions fit one value: RemoveSingleContact |
 * InsertSingleCoil is 2 + 16 = 18, and None, zero, means no action.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.LREFUpdate
{
	[Flags]
	internal enum UpdateInfoFlags
	{
		None                       = 0,
		UpdateInformationFlowInWire= 1,
		RemoveSingleContact        = 2,
		RemoveSingleCoil           = 4,
		InsertSingleContact        = 8,
		InsertSingleCoil           = 16,
		IsLineInParameter          = 32,
		IsLineOutParameter         = 64,
		AddToPowerline             = 128,
		AddShortWireAndReference   = 256,
	}

}
