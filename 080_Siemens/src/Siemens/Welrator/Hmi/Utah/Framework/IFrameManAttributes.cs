namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// How the frame manager treats a frame's content.
	/// </summary>
	public interface IFrameManAttributes
	{
		/// <summary>
		/// True when the frame stays visible although its content would hide it.
		/// </summary>
		bool KeepVisible { get; }
	}
}
