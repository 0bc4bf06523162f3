namespace Siemens.Welrator.Lang.Platform.DOLInternal.AutoLoad
{
	/// <summary>
	/// Prepares the object for use.
	/// </summary>
	public interface ISplAutoLoadable
	{
		/// <summary>
		/// Prepares the object for use.
		/// </summary>
		void Initialize();
	}
}
