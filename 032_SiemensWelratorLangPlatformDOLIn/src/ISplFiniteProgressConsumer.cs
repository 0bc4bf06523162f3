using System;

namespace Siemens.Welrator.Lang.Platform.DOLInternal
{
	/// <summary>
	/// Progress consumer, which shows a progress bar dialog at each step
	/// </summary>
	public interface ISplFiniteProgressConsumer : IDisposable
	{
		/// <summary>
		/// Gets or sets the step.
		/// </summary>
		/// <value>
		/// The step.
		/// </value>
		int Step { get; set; }

		/// <summary>
		/// Gets a value indicating whether the user has cancelled the operation.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is canceled; otherwise, <c>false</c>.
		/// </value>
		bool IsCanceled { get; }

		/// <summary>
		/// Increases the progress count.
		/// </summary>
		void IncreaseProgressCount();

		/// <summary>
		/// Updates the progress text.
		/// </summary>
		/// <param name="coreText">The core text.</param>
		/// <param name="progressText">The progress text.</param>
		void UpdateProgressText(string coreText, string progressText);
	}
}
