namespace Siemens.Welrator.Hmi.Utah.Communication
{
	/// <summary>Why an address was found invalid; the message of a reason is the resource "Invalid_" and its name.</summary>
	public enum AddressInvalidReason
	{
		/// <summary>The driver's address parser failed within itself.</summary>
		UnknownParserInternalError
	}
}
