using System;

namespace Siemens.Welrator.Hmi.Utah.CrossReference
{
	/// <summary>Where a search in a view stands: the object (row), its property (column) and the position in its text.</summary>
	public class SearchPosition
	{
		public SearchPosition(int currentObjectIndex, int currentPropertyIndex, int currentStringPosition)
		{
			CurrentObjectIndex = currentObjectIndex;
			CurrentPropertyIndex = currentPropertyIndex;
			CurrentStringPosition = currentStringPosition;
		}

		public int CurrentObjectIndex { get; }

		public int CurrentPropertyIndex { get; }

		public int CurrentStringPosition { get; }
	}
}
