namespace Siemens.Welrator.Lang.Platform.DOLInternal
{
	/// <summary>
	/// Service for displaying finite progress
	/// </summary>
	public interface ISplFiniteProgressService
	{
		/// <summary>
		/// Creates a new finite progress consumer.
		/// </summary>
		/// <param name="steps">The steps.</param>
		/// <param name="caption">The caption.</param>
		/// <returns><see cref="ISplFiniteProgressConsumer" /></returns>
		ISplFiniteProgressConsumer CreateNewFiniteProgressConsumer(int steps, string caption);
	}
}
