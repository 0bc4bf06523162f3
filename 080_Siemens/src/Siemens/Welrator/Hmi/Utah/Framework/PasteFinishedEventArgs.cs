using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The arguments of the event raised after a paste succeeded: the root objects pasted.
	/// </summary>
	public class PasteFinishedEventArgs : EventArgs
	{
		/// <summary>The name of the event in the event manager.</summary>
		public const string EventName = "CopyPaste.PasteFinished";

		public PasteFinishedEventArgs(IList rootObjectInfos)
		{
			this.RootObjectInfos = rootObjectInfos;
		}

		public IList RootObjectInfos { get; }
	}
}
