using System;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>How an image's colours are reduced to those the device shows.</summary>
	public enum DitherMode
	{
		None,
		ErrorDiffusion,
		ErrorScatter
	}
}
