using System;

using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic
{
	/// <summary>
	/// event argument containing the old and the new codeblock
	/// </summary>
	public class CodeBlockChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Both references are stored as passed; no null check is made, so a handler may receive
		/// null for either block.
		/// </summary>
		private readonly ICoreObject m_OldCodeBlock;
		private readonly ICoreObject m_NewCodeBlock;

		/// <summary>
		/// Initializes a new instance of the <see cref="CodeBlockChangedEventArgs"/> class.
		/// </summary>
		/// <param name="oldCodeBlock">The old code block core object.</param>
		/// <param name="newCodeBlock">The new code block core object.</param>
		public CodeBlockChangedEventArgs (ICoreObject oldCodeBlock, ICoreObject newCodeBlock) {
			// Either argument may be null, for example when no block was loaded before or none is
			// loaded after.
			m_OldCodeBlock = oldCodeBlock;
			m_NewCodeBlock = newCodeBlock;
		}

		/// <summary>
		/// old code block
		/// </summary>
		public ICoreObject OldCodeBlock {
			get {
				return m_OldCodeBlock;
			}
		}

		/// <summary>
		/// new code block
		/// </summary>
		public ICoreObject NewCodeBlock {
			get {
				return this.m_NewCodeBlock;
			}
		}
	}
}
