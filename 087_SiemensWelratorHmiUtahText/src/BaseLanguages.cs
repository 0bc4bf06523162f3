/*
 * Abstract bases for project languages, for the manager that holds them, for the settings object
 * that names the editing and reference languages, and for that settings object's manager. A
 * language works out its culture, display name, font group and GDI character set from its name on
 * first read and caches them. The language manager reads and writes the editing and reference
 * names through a settings manager it fetches from the manager host. It also keeps a snapshot of
 * name-to-number pairs so it can tell whether its collection has changed. The settings manager
 * creates its settings object when data access is initialized, or on first use, together with a
 * default language that cannot be deleted.
 */
using Siemens.Welrator.Hmi.Utah.Blueberry;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Base for one language object whose name is a culture name; the culture, font group and
	/// character set are computed on first read and then cached in fields.
	/// </summary>
	public abstract class BaseLanguage : NameCrazyHmiObject, ILanguage, IHmiObject, ICachedObject, IDisplayName, IProvidePrintingXmlData
	{
		/// <summary>
		/// The culture information about the language itself.
		/// </summary>
		protected CultureInfoX cultureInfo;

		/// <summary>
		/// Contains all the informatios abaout the font group of this language.
		/// </summary>
		[NoCompare]
		[UtahIgnore]
		private LanguageGroupInfo languageGroupInfo;

		[UtahIgnore]
		[NoCompare]
		internal int languageNumberAfterDelete;

		/// <summary>
		/// Language number. Is equal to -1 before the initialization.
		/// </summary>
		[NoCompare]
		internal int languageNumber = -1;

		/// <summary>
		/// Is 255 as long as the GDI character set has not been determined.
		/// </summary>
		private byte gdiCharSet = 0xFF;

		public BaseLanguage()
		{
		}

		protected override void DoCopyProperties(IHmiObject source, IDictionary initData)
		{
			base.DoCopyProperties(source, initData);
			// Reading CultureInfo here builds and caches the culture from the copied name if it is
			// not cached yet.
			if (CultureInfo != null)
			{
				_ = Context != null && Context.Project is IContextSupport contextSupport && contextSupport.ProjectMetaInfo != null;
			}
		}

		internal void BaseDelete()
		{
			base.Delete();
		}

		public override void Delete(bool root)
		{
			// The editing and reference language check runs only for the object deleted directly,
			// not for deletions that reach this object from an enclosing delete.
			if (root)
			{
				// Reading these properties also refreshes Undeletable as a side effect.
				if (IsReferenceLanguage || IsEditingLanguage)
				{
					throw new LanguageSystemException(LanguageSystemMessages.GetMessage(ReasonId.CanNotDeleteEditingOrReferenceLanguage, CultureInfo), ReasonId.CanNotDeleteEditingOrReferenceLanguage);
				}
			}
			base.Delete(root);
		}

		[Browsable(false)]
		[NotScan]
		public override string UserFriendlyName
		{
			get
			{
				// GetDisplayName returns the culture display name whatever argument it gets, so
				// this equals DisplayName.
				return GetDisplayName(base.Name);
			}
		}

		[NotScan]
		public virtual bool IsValid
		{
			get
			{
				// A language counts as valid only once a culture has been cached, either from
				// Properties or from a read of CultureInfo.
				return cultureInfo != null;
			}
		}

		[NotScan]
		public virtual bool IsInstalled
		{
			get
			{
				if (cultureInfo != null)
				{
					return cultureInfo.IsInstalledCulture;
				}
				return false;
			}
		}

		[NotScan]
		[Browsable(false)]
		public int LanguageNumber => languageNumber;

		[NotScan]
		[Browsable(false)]
		public override IHmiPersistObject Properties
		{
			get
			{
				IHmiPersistObject properties = base.Properties;
				// Adds the number to the persisted property set so the setter can restore it.
				properties["LanguageNumber"] = languageNumber;
				return properties;
			}
			set
			{
				base.Properties = value;
				// The persisted set must hold a LanguageNumber entry, because the unboxing cast
				// throws otherwise.
				languageNumber = (int)value["LanguageNumber"];
				// Rebuilds the culture from the name just restored, replacing any culture cached
				// from an earlier name.
				cultureInfo = CultureInfoX.CreateCulture(base.Name);
			}
		}

		[NotScan]
		public virtual CultureInfoX CultureInfo
		{
			get
			{
				if (cultureInfo == null)
				{
					// Lazy creation: the culture comes from the object's name and is kept until
					// the Properties setter replaces it.
					cultureInfo = CultureInfoX.CreateCulture(base.Name);
				}
				return cultureInfo;
			}
		}

		[NotScan]
		public virtual string DisplayName
		{
			get
			{
				if (CultureInfo != null)
				{
					return cultureInfo.DisplayName;
				}
				// Placeholder shown when no culture can be built from the name.
				return "????";
			}
		}

		[NotScan]
		public virtual bool IsReferenceLanguage
		{
			get
			{
				if (IsValid)
				{
					// Each read refreshes Undeletable from the manager's current settings, so the
					// flag follows changes made elsewhere.
					UpdateUndeletable();
					return ((BaseLanguageManager)Manager).ReferenceLanguageName == base.Name;
				}
				return false;
			}
			set
			{
				if (IsValid && value && ((BaseLanguageManager)Manager).ReferenceLanguageName == base.Name != value)
				{
					((BaseLanguageManager)Manager).ReferenceLanguageName = base.Name;
					// Setting the reference name changes which language is protected, so this
					// language's flag is recalculated.
					UpdateUndeletable();
				}
			}
		}

		[NotScan]
		public virtual bool IsEditingLanguage
		{
			get
			{
				if (IsValid)
				{
					UpdateUndeletable();
					return ((BaseLanguageManager)Manager).EditingLanguageName == base.Name;
				}
				return false;
			}
			set
			{
				if (IsValid && value && ((BaseLanguageManager)Manager).EditingLanguageName == base.Name != value)
				{
					((BaseLanguageManager)Manager).EditingLanguageName = base.Name;
					// Recalculates this language's Undeletable flag after it has become the
					// editing language.
					UpdateUndeletable();
				}
			}
		}

		/// <summary>
		/// A language is undeletable while its name matches the editing or the reference language
		/// name in the manager's settings.
		/// </summary>
		private void UpdateUndeletable()
		{
			BaseLanguageManager baseLanguageManager = (BaseLanguageManager)Manager;
			bool isEditingLanguage = baseLanguageManager.EditingLanguageName == base.Name;
			bool isReferenceLanguage = baseLanguageManager.ReferenceLanguageName == base.Name;
			Undeletable = (isEditingLanguage || isReferenceLanguage);
		}

		[NotScan]
		public LanguageGroupInfo LanguageGroupInformation
		{
			get
			{
				if (languageGroupInfo == null && CultureInfo != null)
				{
					// Computed once per language from the culture's LCID; stays null while no
					// culture exists.
					languageGroupInfo = FontAPI.GetLanguageGroupInfo(CultureInfo.LCID);
				}
				return languageGroupInfo;
			}
		}

		[NotScan]
		public byte GdiCharSet
		{
			get
			{
				// 255 (byte.MaxValue) marks "not determined yet".
				if (gdiCharSet == byte.MaxValue)
				{
					if (CultureInfo != null)
					{
						gdiCharSet = FontAPI.GetCharacterSet(CultureInfo);
					}
					if (gdiCharSet == byte.MaxValue)
					{
						// Falls back to 1 when there is no culture or the lookup also yields 255,
						// so the marker is never returned and the lookup is not repeated.
						gdiCharSet = 1;
					}
				}
				return gdiCharSet;
			}
		}

		public string GetDisplayName(string name)
		{
			return DisplayName;
		}

		void IProvidePrintingXmlData.ProvidePrintingXmlData(XmlTextWriter xmlTextWriter)
		{
			// Writes an element named after the object's type, holding one Entry whose DV
			// attribute is the display name.
			xmlTextWriter.WriteStartElement(HmiType.Name);
			xmlTextWriter.WriteStartElement("Entry");
			xmlTextWriter.WriteAttributeString("DV", DisplayName);
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndElement();
		}
	}
	/// <summary>
	/// Base manager for language objects: it looks languages up in a lazily built collection and
	/// passes editing and reference language names through to the language settings object.
	/// </summary>
	public abstract class BaseLanguageManager : NameCrazyHmiObjectManager, INameServiceSupport, ILanguageManager, IHmiObjects
	{
		/// <summary>
		/// The language settings manager of the project.
		/// </summary>
		private BaseLanguageSettingsManager languageSettingsManager;

		/// <summary>
		/// This is the managed languages of the current context (project).
		/// </summary>
		private LanguageCollection languageCollection;

		private ICultureMappingService cultureMappingService;

		/// <summary>
		/// The languages when the language collection is initialized or is closed.
		/// </summary>
		protected Dictionary<string, int> initialLanguages;

		/// <summary>
		/// Gets the maximum number of languages.
		/// </summary>
		/// <value>The maximum number of languages.</value>
		public abstract int MaximumNumberOfLanguages { get; }

		protected abstract Type TextObjectType { get; }

		protected abstract Type LanguageSettingType { get; }

		/// <summary>
		/// Creates an new language collection.
		/// </summary>
		/// <param name="hmiType"></param>
		public BaseLanguageManager(Type hmiType)
			: base(hmiType)
		{
		}

		public virtual ILanguage EditingLanguage
		{
			get
			{
				if (LanguageSettingsManager.InternalLanguageSettings != null)
				{
					// Looks the language up by the name stored in the settings, so a name with no
					// matching language yields whatever GetLangague returns for it.
					return LanguageCollection.GetLangague(LanguageSettingsManager.InternalLanguageSettings.EditingLanguageName);
				}
				return null;
			}
			set
			{
				if (LanguageSettingsManager.InternalLanguageSettings != null)
				{
					// Only the name is stored; the settings setter validates it and records the
					// change.
					LanguageSettingsManager.InternalLanguageSettings.EditingLanguageName = value.Name;
				}
			}
		}

		public virtual ILanguage ReferenceLanguage
		{
			get
			{
				return LanguageCollection.GetLangague(LanguageSettingsManager.InternalLanguageSettings.ReferenceLanguageName);
			}
			set
			{
				LanguageSettingsManager.InternalLanguageSettings.ReferenceLanguageName = value.Name;
			}
		}

		public virtual string EditingLanguageName
		{
			get
			{
				return LanguageSettingsManager.InternalLanguageSettings.EditingLanguageName;
			}
			set
			{
				LanguageSettingsManager.InternalLanguageSettings.EditingLanguageName = value;
			}
		}

		public virtual string ReferenceLanguageName
		{
			get
			{
				return LanguageSettingsManager.InternalLanguageSettings.ReferenceLanguageName;
			}
			set
			{
				LanguageSettingsManager.InternalLanguageSettings.ReferenceLanguageName = value;
			}
		}

		ILanguageCollection ILanguageManager.GetLanguages()
		{
			// Data access must be initialized first so that the settings object and the default
			// language exist before the collection is handed out.
			DataAccess.EnsureDatabaseAccessInitialized();
			return LanguageCollection;
		}

		IList ILanguageManager.GetLanguageNames()
		{
			ILanguageCollection languages = ((ILanguageManager)this).GetLanguages();
			if (languages == null)
			{
				return null;
			}
			return languages.GetLanguageNames();
		}

		ILanguageSettingsManager ILanguageManager.LanguageSettingsManager
		{
			get
			{
				return LanguageSettingsManager;
			}
		}

		public virtual HmiObjectHandle FolderHandle
		{
			get
			{
				// First choice is the default system folder of the type's prototype.
				IHmiObject hmiPrototype = GetHmiPrototype();
				if (hmiPrototype != null)
				{
					IHmiObject defaultSystemFolder = GetDefaultSystemFolder(hmiPrototype.Handle);
					if (defaultSystemFolder != null)
					{
						return defaultSystemFolder.Handle;
					}
				}
				// In copy-paste projects with no default folder, a new folder with the default
				// name is created and reported through DoSystemFolderCreated.
				if ("CopyPaste".Equals(Context.ProjectPurpose))
				{
					IHmiObjects hmiObjects = ManagerHost[TypeResolver.Folder];
					if (hmiObjects != null)
					{
						string defaultFolderName = GetDefaultFolderName(null);
						IHmiObject hmiObject = hmiObjects.CreateHmiObject(HmiObjectHandle.Empty, defaultFolderName);
						if (hmiObject != null)
						{
							DoSystemFolderCreated(hmiObject);
							return hmiObject.Handle;
						}
					}
				}
				// Reached when neither path yields a folder.
				throw new LanguageSystemException(string.Format("Could not get the System Folder for {0}", HmiType.Name));
			}
		}

		/// <summary>
		/// Gets the language by language number.
		/// </summary>
		/// <value></value>
		ILanguage ILanguageManager.this[int LanguageNumber] => LanguageCollection.GetLangague(LanguageNumber);

		protected override PreDetachResult DoPreDetach(bool canCloseQuery)
		{
			// The collection is closed only on a real detach, not when the call only asks whether
			// closing is possible.
			if (!canCloseQuery && languageCollection != null)
			{
				languageCollection.Close();
			}
			return base.DoPreDetach(canCloseQuery);
		}

		public override IHmiObject GetHmiObject(string name, bool returnBase)
		{
			return LanguageCollection.GetLangague(name);
		}

		public override IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent, string name, CopyOptions options, IDictionary initData, Guid id, ICopier copier)
		{
			// A null or empty target name falls back to the source name.
			if (string.Empty == name || name == null)
			{
				name = source.Name;
			}
			// Copying is allowed only when the resulting name is a culture name; for any other
			// name it throws PropertyProhibitsOperation.
			if (CultureInfoX.IsCultureName(name))
			{
				return base.CopyHmiObject(source, parent, name, options, initData, id, copier);
			}
			throw new LanguageSystemException(LanguageSystemMessages.GetMessage(ReasonId.PropertyProhibitsOperation, name), ReasonId.PropertyProhibitsOperation);
		}

		protected internal BaseLanguageSettingsManager LanguageSettingsManager
		{
			get
			{
				if (languageSettingsManager == null)
				{
					IManagerHost managerHost = Context.GetService(typeof(IManagerHost)) as IManagerHost;
					// Resolved from the manager host by the derived class's settings type and
					// cached; yields null if the host holds no manager of that type.
					languageSettingsManager = (managerHost[LanguageSettingType] as BaseLanguageSettingsManager);
				}
				return languageSettingsManager;
			}
		}

		protected internal LanguageCollection LanguageCollection
		{
			get
			{
				if (languageCollection == null)
				{
					languageCollection = new LanguageCollection(this);
					// The first creation takes a snapshot for change detection. The nested read of
					// LanguageCollection in ResetLanguageCollectionModifiedState does not recurse,
					// because the field is already assigned.
					if (initialLanguages == null)
					{
						ResetLanguageCollectionModifiedState();
					}
				}
				return languageCollection;
			}
		}

		/// <summary>
		/// Replaces the snapshot with the current name-to-number pairs; null entries are skipped,
		/// and a repeated name keeps the last number seen.
		/// </summary>
		public void ResetLanguageCollectionModifiedState()
		{
			initialLanguages = null;
			if (LanguageCollection != null)
			{
				initialLanguages = new Dictionary<string, int>();
				foreach (ILanguage item in LanguageCollection)
				{
					if (item != null)
					{
						initialLanguages[item.Name] = item.LanguageNumber;
					}
				}
			}
		}

		/// <summary>
		/// Reports a change when a current language is missing from the snapshot, has a different
		/// number, or the non-null counts differ. For example, snapshot {de-DE:1, en-US:2} against
		/// a current collection of only de-DE:1 passes the loop, but 1 != 2 gives true. It returns
		/// false while no snapshot exists.
		/// </summary>
		public bool IsLanguageCollectionModified()
		{
			bool result = false;
			if (initialLanguages != null)
			{
				int currentLanguageCount = 0;
				foreach (ILanguage item in LanguageCollection)
				{
					if (item != null)
					{
						currentLanguageCount++;
						if (!initialLanguages.ContainsKey(item.Name) || initialLanguages[item.Name] != item.LanguageNumber)
						{
							result = true;
							break;
						}
					}
				}
				if (!result && initialLanguages.Count != currentLanguageCount)
				{
					result = true;
				}
			}
			return result;
		}

		internal ICultureMappingService CultureMappingService
		{
			get
			{
				if (cultureMappingService == null)
				{
					// Fetched from the context once and cached; stays null and is looked up again
					// if the service is absent.
					cultureMappingService = (Context.GetService(typeof(ICultureMappingService)) as ICultureMappingService);
				}
				return cultureMappingService;
			}
		}
	}
	/// <summary>
	/// Base settings object that stores the editing and reference language names and validates each
	/// new name before accepting it.
	/// </summary>
	public abstract class BaseLanguageSettings : HmiObject, ILanguageSettings, IProvidePrintingXmlData
	{
		/// <summary>
		/// Stores the reverence language neames.
		/// The referenced langauge is used for uncommeted text.
		/// </summary>
		protected string referenceLanguageName;

		/// <summary>
		/// Stores the editing language name.
		/// The referenced langauge is the active langauge in the Text Distributor.
		/// </summary>
		protected string editingLanguageName;

		public BaseLanguageSettings()
		{
		}

		/// <summary>
		/// Gets or sets the name of the reverence language.
		/// Is the language used for uncommeted texts.
		/// </summary>
		/// <value>
		/// Is a string with cointains a languge description acording to RFC 1766.
		/// </value>
		public virtual string ReferenceLanguageName
		{
			get
			{
				return referenceLanguageName;
			}
			set
			{
				// Null or unchanged values are ignored, so there is no validation and no change
				// notification for them.
				if (value != null && referenceLanguageName != value)
				{
					CheckForValidityOfLangauge(value);
					// Order matters: validation can throw before PrepareModification, leaving the
					// object unchanged. The old value is then passed to OnObjectChanged.
					PrepareModification();
					string objectValue = referenceLanguageName;
					referenceLanguageName = value;
					OnObjectChanged("ReferenceLanguageName", objectValue);
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the editing language.
		/// Is the language used for display in the text distributor.
		/// </summary>
		/// <value>
		/// Is a string with cointains a languge description acording to RFC 1766.
		/// </value>
		public virtual string EditingLanguageName
		{
			get
			{
				return editingLanguageName;
			}
			set
			{
				if (value != null && editingLanguageName != value)
				{
					CheckForValidityOfLangauge(value);
					PrepareModification();
					string objectValue = editingLanguageName;
					editingLanguageName = value;
					OnObjectChanged("EditingLanguageName", objectValue);
				}
			}
		}

		void IProvidePrintingXmlData.ProvidePrintingXmlData(XmlTextWriter xmlTextWriter)
		{
			xmlTextWriter.WriteStartElement(HmiType.Name);
			BaseLanguageSettingsManager baseLanguageSettingsManager = (Manager as BaseLanguageSettingsManager);
			// Languages are resolved through the manager for the language type that the settings
			// manager names; each attribute is written only if its language is found.
			IHmiObjects hmiObjects = ManagerHost[baseLanguageSettingsManager.LanguageType];
			if (hmiObjects != null)
			{
				if (hmiObjects.GetHmiObject(editingLanguageName) is ILanguage language)
				{
					xmlTextWriter.WriteAttributeString("EditingLanguage", language.DisplayName);
				}
				language = (hmiObjects.GetHmiObject(referenceLanguageName) as ILanguage);
				if (language != null)
				{
					xmlTextWriter.WriteAttributeString("ReferenceLanguage", language.DisplayName);
				}
			}
			xmlTextWriter.WriteEndElement();
		}

		/// <summary>
		/// Throws ThisLanguageIsNotInstalledOnTheSystem when the culture is not installed on this
		/// machine; the check is skipped entirely while a template is being created.
		/// </summary>
		protected void CheckForValidityOfLangauge(string name)
		{
			IConfiguration configuration = Context.GetService(typeof(IConfiguration)) as IConfiguration;
			if (!configuration.TemplateCreation)
			{
				CultureInfoX cultureInfoX = new CultureInfoX(name);
				if (cultureInfoX == null || (cultureInfoX != null && !cultureInfoX.IsInstalledCulture))
				{
					throw new LanguageSystemException(LanguageSystemMessages.GetMessage(ReasonId.ThisLanguageIsNotInstalledOnTheSystem, cultureInfoX), ReasonId.ThisLanguageIsNotInstalledOnTheSystem);
				}
			}
		}
	}
	/// <summary>
	/// Base manager for the single language settings object of a context and for creating it on
	/// demand.
	/// </summary>
	public abstract class BaseLanguageSettingsManager : HmiObjectManager, INameServiceSupport, ILanguageSettingsManager
	{
		private BaseLanguageSettings baseLanguageSettings;

		public abstract Type LanguageType { get; }

		public BaseLanguageSettingsManager(Type hmiType)
			: base(hmiType)
		{
		}

		public ILanguageSettings LanguageSettings => InternalLanguageSettings;

		internal BaseLanguageSettings InternalLanguageSettings
		{
			get
			{
				// The second null check is needed because EnsureDatabaseAccessInitialized runs
				// DoInitializeDataAccess, which may already assign the settings.
				if (baseLanguageSettings == null)
				{
					DataAccess.EnsureDatabaseAccessInitialized();
					if (baseLanguageSettings == null)
					{
						baseLanguageSettings = (BaseLanguageSettings)CreateHmiObject(HmiObjectHandle.Empty);
						string languageName = null;
						// The default language is the main project's editing language if one can
						// be found, otherwise the current UI culture.
						IContext mainProjectContext = UtahApplication.MainProjectContext;
						if (mainProjectContext != null && mainProjectContext.GetService(typeof(IManagerHost)) is IManagerHost managerHost)
						{
							if (managerHost[TypeResolver.TextLanguage] is IProjectLanguageManager projectLanguageManager)
							{
								languageName = ((ILanguageManager)projectLanguageManager).EditingLanguageName;
							}
						}
						if (string.IsNullOrEmpty(languageName))
						{
							languageName = System.Globalization.CultureInfo.CurrentUICulture.Name;
						}
						// Creates the default language and makes it both the editing and the
						// reference language, then marks it undeletable.
						IHmiObject hmiObject = ManagerHost[LanguageType].CreateHmiObject(HmiObjectHandle.Empty, languageName);
						baseLanguageSettings.EditingLanguageName = hmiObject.Name;
						baseLanguageSettings.ReferenceLanguageName = hmiObject.Name;
						hmiObject.Undeletable = true;
					}
				}
				return baseLanguageSettings;
			}
		}

		protected override void DoInitializeDataAccess()
		{
			using (IHmiObjectCollection hmiObjectCollection = GetHmiObjectCollection())
			{
				// With no stored settings, a new object is created in the system folder, except in
				// a runtime copy-paste project. Otherwise the first stored object is used.
				if (hmiObjectCollection.Count == 0)
				{
					if (ProjectTargets.Runtime != Context.ProjectTarget || !"CopyPaste".Equals(Context.ProjectPurpose))
					{
						baseLanguageSettings = (BaseLanguageSettings)CreateHmiObject(FolderHandle);
					}
				}
				else
				{
					baseLanguageSettings = (BaseLanguageSettings)hmiObjectCollection[0];
				}
			}
			((ManagerHost[LanguageType] as HmiObjectManager).DataAccess).EnsureDatabaseAccessInitialized();
		}

		public virtual HmiObjectHandle FolderHandle
		{
			get
			{
				// Same folder resolution as in BaseLanguageManager: the prototype's default system
				// folder, otherwise a new folder in copy-paste projects, otherwise an exception.
				IHmiObject hmiPrototype = GetHmiPrototype();
				if (hmiPrototype != null)
				{
					IHmiObject defaultSystemFolder = GetDefaultSystemFolder(hmiPrototype.Handle);
					if (defaultSystemFolder != null)
					{
						return defaultSystemFolder.Handle;
					}
				}
				if ("CopyPaste".Equals(Context.ProjectPurpose))
				{
					IHmiObjects hmiObjects = ManagerHost[TypeResolver.Folder];
					if (hmiObjects != null)
					{
						string defaultFolderName = GetDefaultFolderName(null);
						IHmiObject hmiObject = hmiObjects.CreateHmiObject(HmiObjectHandle.Empty, defaultFolderName);
						if (hmiObject != null)
						{
							DoSystemFolderCreated(hmiObject);
							return hmiObject.Handle;
						}
					}
				}
				throw new LanguageSystemException(string.Format("Could not get the System Folder for {0}", HmiType.Name));
			}
		}
	}
}
