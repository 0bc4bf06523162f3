using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// What the managers of the texts (project texts, user interface texts) share: the languages of
	/// the texts' language manager (sorted by name), the texts whose hash codes wait to be updated,
	/// the text type of a text from the property that refers to it, the culture a system message
	/// falls back to, and the icons of the objects that refer to the texts.
	/// </summary>
	public abstract class BaseTextManager : HmiObjectManager, ITextManager
	{
		private readonly HashSet<Guid> hashcodesUpdateTable = new HashSet<Guid>();
		private readonly IconCache referenceHostIconCache;
		private ILanguageManager languageManager;
		private PropertyDescriptorCollection propertyDescriptorCollection;

		protected BaseTextManager(Type hmiType)
			: base(hmiType)
		{
			this.referenceHostIconCache = new IconCache(this);
		}

		/// <summary>The texts' prototype: a new text has its tables of texts by language (formatted and plain), empty.</summary>
		public override IHmiObject GetHmiPrototype(IHmiObject device, Type subType, IDictionary initData)
		{
			IHmiObject prototype = base.GetHmiPrototype(device, subType, initData);
			if (prototype?.BaseHmiObject is BaseText text && text.PersistObject is BaseTextPersistObject texts && texts.PlainTextTable == null)
			{
				texts.FormattedTextTable = new Hashtable();
				texts.PlainTextTable = new Hashtable();
			}
			return prototype;
		}

		/// <summary>The type of the languages of the texts.</summary>
		public abstract Type LanguageType { get; }

		public ILanguageManager LanguageManager
		{
			get
			{
				if (this.languageManager == null && this.Context?.GetService(typeof(IManagerHost)) is IManagerHost host)
				{
					this.languageManager = host[this.LanguageType] as ILanguageManager;
				}
				return this.languageManager;
			}
		}

		public IHmiObjectCollection LanguageCollection
		{
			get { return this.LanguageManager?.GetLanguages(); }
		}

		/// <summary>The languages, sorted by name (the order of the texts' hash codes).</summary>
		public ICollection<ILanguage> SortedLanguageCollection
		{
			get
			{
				List<ILanguage> languages = new List<ILanguage>();
				IHmiObjectCollection collection = this.LanguageCollection;
				if (collection != null)
				{
					for (int i = 0; i < collection.Count; i++)
					{
						if (collection[i] is ILanguage language)
						{
							languages.Add(language);
						}
					}
				}
				languages.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
				return languages;
			}
		}

		public ObjectCache ObjectQueryCache { get; set; }

		public ObjectCache ObjectCountCache { get; set; }

		public ObjectCache ObjectIndexCache { get; set; }

		/// <summary>The reference host shown for a text that no object refers to.</summary>
		public virtual string NonReferenceTextObjectReferenceHost
		{
			get { return string.Empty; }
		}

		/// <summary>The icons of the objects that refer to texts, by object type.</summary>
		public IconCache ReferenceHostIconCache
		{
			get { return this.referenceHostIconCache; }
		}

		/// <summary>The properties of the texts (shared by all texts of the manager).</summary>
		public PropertyDescriptorCollection PropertyDescriptorCollection
		{
			get { return this.propertyDescriptorCollection ?? (this.propertyDescriptorCollection = TypeDescriptor.GetProperties(this.HmiType)); }
		}

		/// <summary>Keeps the text for the next hash code update.</summary>
		public void CheckAddToHashcodesUpdateTable(Guid id)
		{
			lock (this.hashcodesUpdateTable)
			{
				this.hashcodesUpdateTable.Add(id);
			}
		}

		/// <summary>Updates the hash codes of the texts changed since the last update.</summary>
		public void UpdateHashcodes()
		{
			Guid[] ids;
			lock (this.hashcodesUpdateTable)
			{
				ids = this.hashcodesUpdateTable.ToArray();
				this.hashcodesUpdateTable.Clear();
			}
			IList languageNames = new ArrayList(this.SortedLanguageCollection.Select(language => language.Name).ToList());
			foreach (Guid id in ids)
			{
				(this.GetHmiObject(id) as IBaseText)?.CheckUpdateHashcode(languageNames);
			}
		}

		/// <summary>Whether any of the selected objects is, or holds, a text (searching as the flags say).</summary>
		public bool IsTextImportExportPossible(ICollection<IHmiObject> selectedComponents, bool searchVisibleFolder, bool searchTextObject, bool deepSearch)
		{
			if (selectedComponents == null)
			{
				return false;
			}
			foreach (IHmiObject component in selectedComponents)
			{
				if (component == null)
				{
					continue;
				}
				if (searchTextObject && component.BaseHmiObject is IBaseText)
				{
					return true;
				}
				if (searchVisibleFolder && component.BaseHmiObject is IHmiFolder)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The text type of the text: that of the property of its parent that refers to it (its
		/// TextObjectProperties); Others where there is none.
		/// </summary>
		public TextTypeId GetTextTypeId(BaseText text)
		{
			IHmiObject parent = text.Parent.GetHmiObject(this.Context);
			if (parent != null)
			{
				foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(parent.BaseHmiObject ?? parent))
				{
					if (property.Attributes[typeof(TextObjectPropertiesAttribute)] is TextObjectPropertiesAttribute textProperties
						&& Enum.IsDefined(typeof(TextTypeId), textProperties.TextTypeId)
						&& property.PropertyType == typeof(HmiObjectHandle)
						&& Equals(property.GetValue(parent.BaseHmiObject ?? parent), text.Handle))
					{
						return (TextTypeId)textProperties.TextTypeId;
					}
				}
			}
			return TextTypeId.Others;
		}

		/// <summary>
		/// The culture whose text a system message shows where the language has none: the main
		/// culture of its neutral language (e.g. de-DE for de-AT).
		/// </summary>
		public string GetCultureNameToReadForSystemMessage(string languageName)
		{
			try
			{
				CultureInfo culture = new CultureInfo(languageName);
				CultureInfo neutral = culture.IsNeutralCulture ? culture : culture.Parent;
				return CultureInfo.CreateSpecificCulture(neutral.Name).Name;
			}
			catch (ArgumentException)
			{
				return languageName;
			}
		}

		/// <summary>The icons of objects, cached by object type; from the object type's snap-in.</summary>
		public class IconCache
		{
			private readonly BaseTextManager manager;
			private readonly Dictionary<Type, Icon> icons = new Dictionary<Type, Icon>();

			internal IconCache(BaseTextManager manager)
			{
				this.manager = manager;
			}

			public Icon this[IHmiObject hmiObject]
			{
				get
				{
					if (hmiObject == null)
					{
						return null;
					}
					if (!this.icons.TryGetValue(hmiObject.HmiType, out Icon icon))
					{
						ISnapInHost snapInHost = this.manager.Context?.GetService(typeof(ISnapInHost)) as ISnapInHost;
						icon = (snapInHost?.GetSnapIn(hmiObject.HmiType, LoadOptions.None) as SnapInBase)?.GetIcon(IconTypes.NodeImage, hmiObject);
						this.icons[hmiObject.HmiType] = icon;
					}
					return icon;
				}
			}
		}
	}
}
