using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>The captions of the snap-in's message boxes (names of its text resources).</summary>
	public enum MsgBoxCaptions
	{
		InsertHmiScreens
	}
}
