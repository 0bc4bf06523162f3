using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Event arguments class for TextEntryChangedEvent.
	/// </summary>
	public class TextEntryChangedEventArgs : EventArgs
	{
		/// <summary>
		/// The handle is fixed at construction; handlers can read it but never replace it.
		/// </summary>
		private HmiObjectHandle textRangeHandle;

		/// <summary>
		/// Creates a new instance of <see cref="TextEntryChangedEventArgs"/>.
		/// </summary>
		/// <param name="textRangeHandle">Range base handle changed.</param>
		public TextEntryChangedEventArgs(HmiObjectHandle textRangeHandle)
		{
			this.textRangeHandle = textRangeHandle;
		}

		/// <summary>
		/// Get text range handle that is changed.
		/// </summary>
		public HmiObjectHandle TextRangeHandle
		{
			get
			{
				// Returns the handle as passed in, including null, with no check.
				return textRangeHandle;
			}
		}
	}
}
