using System;

namespace Siemens.Welrator.Hmi.Utah.GraphX
{
	/// <summary>How a picture is turned when it is shown.</summary>
	public enum ImageRotation
	{
		None
	}
}
