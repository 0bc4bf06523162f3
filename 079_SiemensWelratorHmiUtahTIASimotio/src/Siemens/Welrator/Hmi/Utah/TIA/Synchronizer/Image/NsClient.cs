using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Image
{
	/// <summary>
	/// Opens the name service client of a controller object (by the object's id, which the service may
	/// complete). The name service is the controller engineering's symbol server, which is not here:
	/// opening a client ends in a NotSupportedException, which the callers take as no symbol.
	/// </summary>
	public static class NsClient
	{
		public static INsClient GetNsClient(ref S7Id od, bool create)
		{
			throw new NotSupportedException("The controller engineering's symbol server is not here.");
		}
	}
}
