using System;
namespace Siemens.Welrator.Lang.Platform.DOLInternal
{
	/// <summary>
	/// Progress consumer which shows a progress dialog
	/// </summary>
	public interface ISplInfiniteProgressConsumer : IDisposable
	{
		/// <summary>
		/// Gets a value indicating whether the user has cancelled the operation.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is canceled; otherwise, <c>false</c>.
		/// </value>
		bool IsCanceled { get; }

		/// <summary>
		/// Updates the progress text.
		/// </summary>
		/// <param name="coreText">The core text.</param>
		/// <param name="progressText">The progress text.</param>
		void UpdateProgressText(string coreText, string progressText);
	}
}
