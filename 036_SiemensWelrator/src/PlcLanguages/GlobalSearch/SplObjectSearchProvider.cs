namespace Siemens.Welrator.PlcLanguages.GlobalSearch
{
	using System.Collections.Generic;
	using System.Linq;
	using Siemens.Automation.Basics.Browsing;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.BusinessLogic;
	using Siemens.Automation.SearchReplace.BL;
	using Siemens.Automation.SearchReplace.Util.BL.DocumentCreation;
	using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
	using Siemens.Welrator.PlcLanguages.BlockLogic;

	/// <summary>
	/// The search document of one PLC block: its name, and the texts of its block title and block comment in every
	/// language, under the field names the block editor navigates to (<see cref="GlobalSearchNavigationArgumentConstants"/>).
	/// </summary>
	public sealed class SplObjectSearchProvider
	{
		private const string NameField = "Name";

		private readonly IBrowsable m_Browsable;

		internal SplObjectSearchProvider(IBrowsable browsable)
		{
			m_Browsable = browsable;
		}

		/// <summary>
		/// The document of the block with all its fields.
		/// </summary>
		public IDocument GetDocument(ICancellationToken cancellationToken)
		{
			var documentBuilder = new BrowsableDocumentBuilder(m_Browsable);
			foreach (IField field in CreateFields().Values)
			{
				documentBuilder.AddField(field);
			}
			return documentBuilder.Build();
		}

		/// <summary>
		/// The field of that name in the block's document; false when the document has none.
		/// </summary>
		public bool TryGetField(string fieldNameInDocument, out IField field)
		{
			field = null;
			return fieldNameInDocument != null && CreateFields().TryGetValue(fieldNameInDocument, out field);
		}

		private IDictionary<string, IField> CreateFields()
		{
			var fields = new Dictionary<string, IField>();
			var coreObject = m_Browsable as ICoreObject;
			if (coreObject == null)
			{
				return fields;
			}

			fields.Add(NameField, new CoreObjectFieldFactory(coreObject).CreateNameField());

			// Only blocks with business logic have a header with title and comment.
			if (coreObject is IBusinessLogicConnector)
			{
				using (GlobalSearchIndexer.ActivateContext())
				{
					IBlockHeader header = (coreObject.GetBusinessLogicBlock() as IIECPLObject)?.Header;
					if (header != null)
					{
						var multiValueFieldFactory = new MultiValueFieldFactory();
						fields.Add(GlobalSearchNavigationArgumentConstants.MatchedFieldName_BlockTitle,
							multiValueFieldFactory.CreateStringField(GlobalSearchNavigationArgumentConstants.MatchedFieldName_BlockTitle, Texts(header.TitleDictionary), null));
						fields.Add(GlobalSearchNavigationArgumentConstants.MatchedFieldName_BlockComment,
							multiValueFieldFactory.CreateStringField(GlobalSearchNavigationArgumentConstants.MatchedFieldName_BlockComment, Texts(header.CommentDictionary), null));
					}
				}
			}
			return fields;
		}

		private static IEnumerable<string> Texts(IDictionary<System.Globalization.CultureInfo, string> textsByCulture)
		{
			return textsByCulture == null ? Enumerable.Empty<string>() : textsByCulture.Values.Where(text => !string.IsNullOrEmpty(text));
		}
	}
}
