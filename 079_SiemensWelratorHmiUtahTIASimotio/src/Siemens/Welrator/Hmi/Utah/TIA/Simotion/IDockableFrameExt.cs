using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// A docking frame of the motion link that tells which resources (tool bars, windows) it has
	/// switched on; the frame manager switches the resources over when another editor comes up.
	/// </summary>
	public interface IDockableFrameExt
	{
		/// <summary>The ids (strings) of the resources that are active in the frame.</summary>
		ArrayList ActiveResources { get; }
	}
}
