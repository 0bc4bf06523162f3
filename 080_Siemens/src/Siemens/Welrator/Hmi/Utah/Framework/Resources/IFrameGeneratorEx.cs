using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// A frame generator that lists every frame it has generated.
	/// </summary>
	public interface IFrameGeneratorEx
	{
		ArrayList AllFrames { get; }
	}
}
