namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Searching
{
	/// <summary>
	/// Base class representing a search result.
	/// </summary>
	public abstract class SearchResult
	{
		/// <summary>
		/// Shared instance; the private constructor that sets the empty flag means only the nested
		/// type can be empty.
		/// </summary>
		private static readonly SearchResult s_Empty = new EmptySearchResult();

		private readonly bool m_IsEmpty;

		/// <summary>
		/// Invokes the search result and performs custom actions.
		/// </summary>
		public abstract void Invoke();

		/// <summary>
		/// Gets an empty search result.
		/// </summary>
		/// <value>The empty search result.</value>
		public static SearchResult Empty
		{
			get
			{
				return s_Empty;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the search result is empty.
		/// </summary>
		/// <value><c>true</c> if the search result is empty; otherwise, <c>false</c>.</value>
		public bool IsEmpty
		{
			get
			{
				return m_IsEmpty;
			}
		}

		/// <summary>
		/// Initializes a new instance of <see cref="SearchResult"/>.
		/// </summary>
		protected SearchResult()
			: this(false)
		{
		}

		private SearchResult(bool isEmpty)
		{
			m_IsEmpty = isEmpty;
		}

		private class EmptySearchResult : SearchResult
		{
			/// <summary>
			/// Initializes a new instance of <see cref="EmptySearchResult"/>.
			/// </summary>
			public EmptySearchResult()
				: base(true)
			{
			}

			/// <summary>
			/// Invokes the search result.
			/// </summary>
			public override void Invoke()
			{
				// empty
			}
		}
	}
}
