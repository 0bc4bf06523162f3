namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Searching
{
	/// <summary>
	/// Interface for a ISearchable object producing factory.
	/// </summary>
	interface ISearchableFactory
	{
		/// <summary>
		/// Creates ISearchable object.
		/// </summary>
		/// <returns>Searchable object - never null.</returns>
		ISearchable CreateSearchable(string viewId);
	}
}
