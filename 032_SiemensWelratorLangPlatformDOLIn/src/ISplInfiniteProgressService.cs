namespace Siemens.Welrator.Lang.Platform.DOLInternal
{
	/// <summary>
	/// Service for displaying infinite progress.
	/// </summary>
	public interface ISplInfiniteProgressService
	{
		/// <summary>
		/// Creates a new infinite progress consumer.
		/// </summary>
		/// <param name="caption">The caption.</param>
		/// <param name="cancelable">if set to <c>true</c> [cancelable].</param>
		/// <returns><see cref="ISplInfiniteProgressConsumer" /></returns>
		ISplInfiniteProgressConsumer CreateNewInfiniteProgressConsumer(string caption, bool cancelable = true);
	}
}
