/*
 * Search result that pairs a palette frame with the hit found inside it. Invoking it activates the
 * frame before running the inner result.
 */
using System;
using System.Diagnostics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Searching;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
	[DebuggerDisplay("Palette: {m_ViewFrame.ToString()} / {m_Inner.ToString()}")]
	internal class ViewFrameSearchResult : SearchResult
	{
		private readonly IViewFrameComponent m_ViewFrame;
		private readonly SearchResult m_Inner;

		public ViewFrameSearchResult(IViewFrameComponent viewFrame, SearchResult inner)
		{
			if (viewFrame == null)
			{
				throw new ArgumentNullException(nameof(viewFrame));
			}

			m_ViewFrame = viewFrame;
			m_Inner = inner;
		}

		/// <summary>
		/// The frame is expanded, switched to and focused before the inner result runs its own
		/// navigation.
		/// </summary>
		public override void Invoke()
		{
			m_ViewFrame.Activate();
			m_Inner.Invoke();
		}
	}
}
