using System;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
	/// <summary>
	/// Type of Schema blocks in cover
	/// </summary>
	public enum SchemaType
	{
		/// <summary>
		/// Explicit values start at 1, so a default (zero) SchemaType is neither Receive nor Send.
		/// </summary>
		Receive = 1,

		Send = 2,

		// The receiver (F_REC) and sender (F_SEND) driver schemas, as the safety hardware signature (054) names them.
		F_REC = Receive,
		F_SEND = Send,
		// The F-compiler's (050) module driver schemas, safety program to process image (the sending driver) and back
		// (the receiving driver), and the UDT schema of an F-communication's data: a value after the highest.
		SFtoPA = Send,
		PAtoSF = Receive,
		UDT = 5,
	}
}
