namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A snap-in of the engineering: an editor or tool plugged into the frame.
	/// </summary>
	public interface ISnapIn
	{
		/// <summary>The context the snap-in (or manager) is attached to.</summary>
		IContext Context { get; }
	}
}
