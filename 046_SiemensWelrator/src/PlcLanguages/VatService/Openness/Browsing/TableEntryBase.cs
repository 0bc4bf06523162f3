/*
 * Serves as the shared base for browsable entries that each wrap one variable table line. As
 * ICommonObjectIdSupport it writes an ID built from the owning table and the line. As
 * ITransparentTextProxy it reads and writes the line's multilingual comment, and falls back to the
 * line's plain comment when the storage has no comment attribute. GetService hands out this
 * object, a working-context service taken from the table's core object, or a property container
 * that is built lazily. Subclasses supply only the type info and the resolver ID.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Security;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensibility;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Commenting;
using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;

using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Openness;
using Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;
using ICoreTextCategory = Siemens.Automation.ObjectFrame.ICoreTextCategory;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
	/// <summary>
	/// Implementation of browsable entry - the generic implementation on BL is base class
	/// </summary>
	internal abstract class TableEntryBase : BrowsableBase, ICommonObjectIdSupport, ITransparentTextProxy
	{
		/// <summary>
		/// The wrapped table line, set once in the constructor and read by every member below.
		/// </summary>
		private IVarLineInternal m_Line;

		protected internal IVarLineInternal Line
		{
			get { return m_Line; }
		}

		/// <summary>
		/// Created on the first IPropertyContainer request in GetService and reused after that.
		/// </summary>
		private TableEntryPropertyContainer m_EntryPropertyContainer;
		private string ResolverId { get; }
		private IOpnsBrowsableVarTable Parent { get; }



		/// <summary>
		/// line and resolverId are required, and an empty resolverId is rejected the same way as
		/// null. parent is not checked here and is passed on to the base class.
		/// </summary>
		protected TableEntryBase(IBrowsableTypeInfo typeInfo, IVarLineInternal line,string resolverId, IOpnsBrowsableVarTable parent) : base(typeInfo, parent)
		{
			if(line == null)
            {
				throw new ArgumentNullException("line");
			}

			if(string.IsNullOrEmpty(resolverId))
            {
				throw new ArgumentNullException(nameof(resolverId));
			}

			m_Line = line;
			ResolverId = resolverId;
			Parent = parent;
		}

		public override bool IsDeleted
		{
			get
			{
				// An entry counts as deleted as soon as its line is deleted or disposed.
				return m_Line.IsDeletedOrDisposed;
			}
		}

		public override bool IsLink
		{
			get
			{
				return false;
			}
		}


		#region ICommonObjectIdSupport interface

		public string ResolverDlcId
		{
			get
			{
				return ResolverId;
			}
		}

		public object WriteId(object commonObject, CommonObjectIdFormat format, ICommonObjectIdWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException(nameof(writer));

			// The ID has the form table core object ID, underscore, line UId; for example a table
			// core ID of 12 and a line UId of 3 give "12_3". The line's table must be an
			// IBusinessLogicObject, or the cast throws.
			string id = ((IBusinessLogicObject)Line.Table).CoreObject.Id.ToString() +  "_" + Line.UId.ToString();

			writer.WriteString(id);
			return this.Parent;
		}
		#endregion

		#region ITransparentTextProxy interface

		private static string DefaultValue => string.Empty;

		public IBrowsable Category
		{
			get
			{
				// Exposes the storage's comment category by casting it to IBrowsable.
				return ((IBrowsable)Line.Storage.GetCommentCategory());
			}
		}

		public bool IsFormatted
        {
            get
            {
				// Returns false when the storage has no comment category; otherwise the value
				// comes from that category's ICoreTextCategory attribute set.
				if (Line.Storage.GetCommentCategory() != null)
				{
					ICoreTextCategory commentCategory = (ICoreTextCategory)Line.Storage.GetCommentCategory().GetAttributeSet(typeof(ICoreTextCategory));
					return commentCategory.IsFormatted;
				}
				return false;
			}
        }

		public bool IsReadOnly
        {
            get
            {
				return false;
            }
        }

		public int AddToFixedList(IBrowsable browsable)
		{
            throw new NotSupportedException();
		}

		public string GetOpenLink(IBrowsable source, string domaintype, IBrowsable destination)
		{
            throw new NotSupportedException();
		}

		public string GetText(CultureInfo cultureInfo)
		{
			if (cultureInfo == null)
			{
				throw new ArgumentNullException(nameof(cultureInfo));
			}
			if (Line == null)
				throw new VatServiceException("Var line can not be null!");
			// Prefers the storage's multilingual comment for the requested culture. When the
			// storage or its comment attribute is missing, the line's plain Comment is returned
			// for every culture.
			if (Line.Storage != null && Line.Storage.Comment != null)
			{
				return Line.Storage.Comment[cultureInfo];
			}
			return Line.Comment;
		}

		public IEnumerable<KeyValuePair<CultureInfo, string>> GetTexts(IEnumerable<CultureInfo> culturesToCheck, bool returnDefaults)
		{
			if(culturesToCheck == null)
			{
				throw new ArgumentNullException(nameof(culturesToCheck));
			}
			// Results go into a filled list, not a lazy sequence. A culture is left out only when
			// its text is the default and returnDefaults is false.
			List<KeyValuePair<CultureInfo, string>> texts = new List<KeyValuePair<CultureInfo, string>>();
			foreach (CultureInfo culture in culturesToCheck)
            {
				if(!IsDefaultText(culture) || returnDefaults)
                {
					KeyValuePair<CultureInfo, string> text = new KeyValuePair<CultureInfo, string>(culture, this.GetText(culture));
					texts.Add(text);
				}
			}
			return texts;
		}

		public bool IsDefaultText(CultureInfo cultureInfo)
		{
			if(cultureInfo == null)
            {
				throw new ArgumentNullException(nameof(cultureInfo));
			}
			bool isDefault = false;
			string text = GetText(cultureInfo);
			// The default is the storage comment's DefaultText when a comment attribute exists,
			// and an empty string otherwise.
			string defaultValue = DefaultValue;

			if (Line != null && Line.Storage != null && Line.Storage.Comment != null)
			{
				defaultValue = Line.Storage.Comment.DefaultText;
			}

			// Null and empty count as equal. With no comment attribute and no text the result is
			// true, while text "x" against the default "" gives false.
			if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(defaultValue))
			{
				isDefault = true;
			}
			else
			{
				isDefault = string.Compare(text, defaultValue) == 0;
			}
			return isDefault;
		}

		public IEnumerable<KeyValuePair<string, IBrowsable>> ResolveOpenLink(IBrowsable source, IEnumerable<KeyValuePair<string, string>> domainTypeToOpenLink)
        {
            return null;
        }

		public void SetText(CultureInfo cultureInfo, string text)
		{
			if (cultureInfo == null)
			{
				throw new ArgumentNullException(nameof(cultureInfo));
			}
			if (Line == null)
				throw new VatServiceException("Var line can not be null!");

			// The text must pass the single-line check before anything is stored.
			OpnsStringValidator validator = new OpnsStringValidator(); 
			validator.CheckSingleLineText(text, "Comment text");

			// Null or empty text stores nothing and leaves any existing comment unchanged.
			if (!string.IsNullOrEmpty(text))
			{
				if (Line.Storage != null && Line.Storage.Comment != null)
				{
					// With an existing comment attribute, only the given culture's text is
					// replaced.
					Line.Storage.Comment[cultureInfo] = text;
				}
				else
				{
					// Without one, a new comment attribute holding this culture's text is created
					// through the service's comment factory. This requires the table's service to
					// be a VatService.
					VatService service = (VatService)Line.Table.Service;
					Line.Storage.Comment = service.CoreObjectFactory.CommentFactory.CreateCommentAttribute(
						Line.Storage.Context, false, text, cultureInfo);
				}
			}
		}

		public void SetTexts(IEnumerable<KeyValuePair<CultureInfo, string>> texts)
		{
			if (texts == null)
			{
				throw new ArgumentNullException(nameof(texts));
			}
			// Pairs are applied in order through SetText, so a later pair for the same culture
			// overwrites an earlier one, and empty values are skipped.
			foreach (KeyValuePair<CultureInfo, string> keyValuePair in texts)
			{
				SetText(keyValuePair.Key, keyValuePair.Value);
			}
		}
		#endregion

		#region IServiceProvider interface

		/// <summary>
		/// Answers IBrowsable, ICommonObjectIdSupport and ITransparentTextProxy with this entry,
		/// forwards IWorkingContextProvider to the table's core object, and returns null for every
		/// other type.
		/// </summary>
		[SecuritySafeCritical]
		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IBrowsable))
			{
				return this;
			}
			if (serviceType == typeof(Automation.Basics.IWorkingContextProvider))
			{
				return ((IBusinessLogicObject)Line.Table).CoreObject.GetCoreService(serviceType);
			}
			if (serviceType == typeof(IPropertyContainer))
            {
				if (m_EntryPropertyContainer == null)
				{
					// The container wraps the line's properties together with the parent table's
					// storage core object, so Parent must be non-null by this point.
					m_EntryPropertyContainer = new TableEntryPropertyContainer(m_Line.Properties, Parent.Table.Storage.CoreObject);
				}
				return m_EntryPropertyContainer;
			}
			if(serviceType == typeof(ICommonObjectIdSupport))
            {
				return this;
			}
			if(serviceType == typeof(ITransparentTextProxy))
            {
				return  this;
			}
			return null;
		}
		#endregion
	}
}
