using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Image
{
	/// <summary>The client of a controller object's name service: the symbols of the object, from its root symbol on.</summary>
	public interface INsClient
	{
		/// <summary>The path of the root symbol of the object's name space.</summary>
		string RootSym { get; }
	}
}
