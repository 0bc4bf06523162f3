namespace Siemens.Welrator.Lang.Platform.DOLInternal
{
	/// <summary>
	/// Factory which provides progress services
	/// </summary>
	public interface ISplProgressServiceFactory
	{
		/// <summary>
		/// Creates the SPL finite progress service.
		/// </summary>
		ISplFiniteProgressService CreateSplFiniteProgressService();

		/// <summary>
		/// Creates the SPL infinite progress service.
		/// </summary>
		ISplInfiniteProgressService CreateSplInfiniteProgressService();
	}
}
