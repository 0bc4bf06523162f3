using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Resources;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Text.TextImportExport
{
	/// <summary>
	/// The project's side of the text export and import (written from the text snap-in, the text view and
	/// TextImExportClient, its callers): the project's texts through its text manager, their primary text
	/// types (one file each), the project's languages, and the texts of the chosen types that have a
	/// source text.
	/// </summary>
	public class TextExportImportService : ITextExportImportService
	{
		private readonly IContext context;

		public TextExportImportService(IContext context)
		{
			this.context = context;
		}

		/// <summary>The messages, by name (the name itself where the resources hold none).</summary>
		public ResourceManager ResourceManager { get; } = new NamedMessages();

		/// <summary>The project's texts: those of the text manager that are neither internal, constant, deleted nor hidden.</summary>
		public ITextExportImportCollection GetAllTextExportImportCollection()
		{
			TextExportImportCollection collection = new TextExportImportCollection();
			IHmiObjects textManager = (this.context.GetService(typeof(IManagerHost)) as IManagerHost)?[TypeResolver.TextObject];
			if (textManager != null)
			{
				collection.AddToCollection(new IMemberSelectorFilter[] { new ExcludeFilter(true, true, true), new NonHiddenTextObjectFilter() }, textManager);
			}
			return collection;
		}

		public StringCollection GetContainedPrimaryTextTypes(IList texts)
		{
			StringCollection types = new StringCollection();
			foreach (IBaseText text in (texts ?? new object[0]).OfType<IBaseText>())
			{
				string type = this.ConvertUtahTextTypeToPrimaryTextType(text.TextType);
				if (type != null && !types.Contains(type))
				{
					types.Add(type);
				}
			}
			return types;
		}

		public StringCollection GetContainedPrimaryTextTypes(ITextExportImportCollection texts)
		{
			return this.GetContainedPrimaryTextTypes(Texts(texts));
		}

		public string GetUtahS7LanguagesString(IHmiObjects textManager)
		{
			IList names = (textManager as ITextManager)?.LanguageManager?.GetLanguageNames();
			return names == null ? string.Empty : string.Join(Environment.NewLine, names.Cast<object>());
		}

		/// <summary>The languages of the first text manager of the texts; the editing language preselected.</summary>
		public void GetUtahS7LanguagesString(ITextExportImportCollection texts, out List<CultureInfo> languageList, out int selectCultureIndex)
		{
			languageList = new List<CultureInfo>();
			selectCultureIndex = -1;
			ITextManager textManager = (texts ?? new TextExportImportCollection()).OfType<TextExportImportData>().Select(data => data.TextExportImportManager).OfType<ITextManager>().FirstOrDefault();
			if (textManager == null)
			{
				return;
			}
			foreach (string name in this.GetUtahS7LanguagesString(textManager).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
			{
				try
				{
					languageList.Add(new CultureInfo(name));
				}
				catch (ArgumentException)
				{
				}
			}
			CultureInfo editing = textManager.LanguageManager.EditingLanguage?.CultureInfo;
			selectCultureIndex = editing == null ? -1 : languageList.IndexOf(editing);
		}

		/// <summary>Both languages given, and not the same.</summary>
		public bool CheckSourceAndTargetCultures(CultureInfo sourceCulture, CultureInfo targetCulture)
		{
			return sourceCulture != null && targetCulture != null && !sourceCulture.Equals(targetCulture);
		}

		/// <summary>The texts of the primary text types that have a text in the source language (and whose manager has the target language, where one is given).</summary>
		public IList GetTexts(CultureInfo sourceCulture, CultureInfo targetCulture, StringCollection textTypes, ITextExportImportCollection texts)
		{
			ArrayList result = new ArrayList();
			if (sourceCulture == null || textTypes == null)
			{
				return result;
			}
			foreach (TextExportImportData data in (texts ?? new TextExportImportCollection()).OfType<TextExportImportData>())
			{
				ILanguageManager languages = (data.TextExportImportManager as ITextManager)?.LanguageManager;
				if (targetCulture != null && (languages == null || !languages.GetLanguageNames().Contains(targetCulture.Name)))
				{
					continue;
				}
				foreach (IBaseText text in Texts(data).OfType<IBaseText>())
				{
					if (textTypes.Contains(this.ConvertUtahTextTypeToPrimaryTextType(text.TextType)) && !string.IsNullOrEmpty(text[sourceCulture.Name]))
					{
						result.Add(text);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Guess: the primary text types are the text type groups the text type filter knows (TextTypeTextObjectFilter:
		/// the message texts together, screens, others, info/help); the system message types have none.
		/// </summary>
		public string ConvertUtahTextTypeToPrimaryTextType(string textType)
		{
			if (!Enum.TryParse(textType, out TextTypeId id) || !Enum.IsDefined(typeof(TextTypeId), id))
			{
				return null;
			}
			switch (id)
			{
				case TextTypeId.Messages:
				case TextTypeId.MessageDefaultText:
				case TextTypeId.MessageInfoText:
				case TextTypeId.MessageOtherText:
				case TextTypeId.MessagesDefaultText:
				case TextTypeId.MessagesInfoText:
				case TextTypeId.MessagesOtherText:
					return TextTypeId.Messages.ToString();
				case TextTypeId.Screens:
				case TextTypeId.Others:
				case TextTypeId.InfoHelp:
					return id.ToString();
				default:
					return null;
			}
		}

		public StringCollection ConvertPrimaryTextTypeToUtahTextType(StringCollection primaryTextTypes)
		{
			StringCollection types = new StringCollection();
			foreach (string name in Enum.GetNames(typeof(TextTypeId)))
			{
				if (primaryTextTypes != null && primaryTextTypes.Contains(this.ConvertUtahTextTypeToPrimaryTextType(name)))
				{
					types.Add(name);
				}
			}
			return types;
		}

		private static IList Texts(ITextExportImportCollection texts)
		{
			ArrayList result = new ArrayList();
			foreach (TextExportImportData data in (texts ?? new TextExportImportCollection()).OfType<TextExportImportData>())
			{
				result.AddRange(Texts(data));
			}
			return result;
		}

		/// <summary>The texts the entry's filters select from its manager.</summary>
		private static IList Texts(TextExportImportData data)
		{
			IHmiObjectCollection collection = data.TextExportImportManager?.GetStaticCollection(null, new MemberSelector(data.Filters, null), false);
			return collection == null ? new ArrayList() : new ArrayList(collection.Cast<IHmiObject>().Select(o => o.BaseHmiObject ?? o).ToList());
		}

		/// <summary>The export's messages: the tree holds no resources of them, so a message reads as its name.</summary>
		private sealed class NamedMessages : ResourceManager
		{
			public NamedMessages()
				: base(typeof(ITextExportImportService))
			{
			}

			public override string GetString(string name, CultureInfo culture)
			{
				try
				{
					return base.GetString(name, culture) ?? name;
				}
				catch (MissingManifestResourceException)
				{
					return name;
				}
			}
		}
	}
}
