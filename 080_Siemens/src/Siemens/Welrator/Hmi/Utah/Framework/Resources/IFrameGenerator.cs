namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// The generator of the docking frames; it also hands out the frame manager it builds them with.
	/// </summary>
	public interface IFrameGenerator : IResourceGenerator
	{
		/// <summary>
		/// Typed as object; callers cast it to FrameManager.
		/// </summary>
		object GetFrameManager { get; }
		/// <summary>Checks the menu entry of the view that is selected now.</summary>
		void UpdateSelectedViewMenuItem();
	}
}
