namespace Startup.Common.UI.UITypeEditorLibrary
{
	/// <summary>
	/// This interface specifies the prerequisits for the Searchable Combo Box items.
	/// </summary>
	public interface ISearchableListItem
	{
		/// <summary>
		/// Order used when listing items, kept apart from the text shown and the text searched.
		/// </summary>
		int OrderIndex { get; set; }

		string DisplayText { get; set; }

		string SearchText { get; set; }

		bool IsMatch(string stringToSearch);
	}
}
