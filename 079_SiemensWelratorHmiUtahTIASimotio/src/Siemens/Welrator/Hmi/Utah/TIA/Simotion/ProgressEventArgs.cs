using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>The progress of a running command (percent and text) for the host's progress display.</summary>
	public class ProgressEventArgs : EventArgs
	{
		private readonly ushort percent;
		private readonly string text;

		public ProgressEventArgs(ushort percent, string text)
		{
			this.percent = percent;
			this.text = text;
		}

		public ushort Percent
		{
			get { return this.percent; }
		}

		public string Text
		{
			get { return this.text; }
		}
	}
}
