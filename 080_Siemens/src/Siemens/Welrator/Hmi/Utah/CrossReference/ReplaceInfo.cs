using System;

namespace Siemens.Welrator.Hmi.Utah.CrossReference
{
	/// <summary>
	/// One replacement of a replace-all in a view: the object (row) the match is in, where the
	/// match stands (property and position in its text), its length and the text that takes its
	/// place.
	/// </summary>
	public class ReplaceInfo
	{
		public ReplaceInfo(object obj, SearchPosition position, int length, string newString)
		{
			this.Obj = obj;
			this.Position = position;
			this.Length = length;
			this.NewString = newString ?? string.Empty;
		}

		/// <summary>The object (the row of the view) the match is in.</summary>
		public object Obj { get; }

		public SearchPosition Position { get; }

		/// <summary>The number of characters the match takes.</summary>
		public int Length { get; }

		public string NewString { get; }
	}
}
