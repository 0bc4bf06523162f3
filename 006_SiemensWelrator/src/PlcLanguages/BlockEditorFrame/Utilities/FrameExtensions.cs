using System;
using Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
	/// <summary>
	/// Extension methods for <see cref="IFrame"/>.
	/// </summary>
	internal static class FrameExtensions
	{
		/// <summary>
		/// Attaches an <see cref="IDisposable"/> to the specified <paramref name="frame"/> so that disposable is disposed when
		/// the frames <see cref="IFrame.Closed"/> event is called.
		/// </summary>
		/// <param name="frame">The frame to attach the disposable to.</param>
		/// <param name="disposable">The disposable.</param>
		/// <exception cref="ArgumentNullException">If one ore more parameters are null.</exception>
		public static void Attach(this IFrame frame, IDisposable disposable)
		{
			if (frame == null)
			{
				throw new ArgumentNullException("frame");
			}

			if (disposable == null)
			{
				throw new ArgumentNullException("disposable");
			}

			// Declared before assignment so the lambda can refer to itself and unsubscribe.
			EventHandler closedHandler = null;
			closedHandler = (o, e) =>
			{
				// Unsubscribing first makes the disposable run once and releases the frame's
				// reference to it and the closure.
				frame.Closed -= closedHandler;
				disposable.Dispose();
			};

			frame.Closed += closedHandler;
		}
	} // class
}
