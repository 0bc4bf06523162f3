using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>The lines of the snap-in's message boxes (names of its text resources).</summary>
	public enum MsgBoxMessages
	{
		InsertHmiScreensNotPossibleLine1,
		InsertHmiScreensNotPossibleLine2,
		InsertHmiScreensNotPossibleLine3,
		InsertHmiScreensNotPossibleLine4
	}
}
