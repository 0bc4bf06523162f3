/*
 * Declares the project language type and the manager that owns project languages. The manager
 * registers a three-level Text Library folder tree, saves each copied language at once and limits
 * languages to 32. When data access initialises, it creates a language for the current UI culture
 * if none exists. For a default-named device template that lacks that culture, it deletes all
 * languages and creates that culture instead. Otherwise it moves an invalid editing or reference
 * language to a valid one, creating a UI-culture language when it finds no valid one.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	[TypeConverter(typeof(Common.Localize.LocalizableTypeConverter))]
	public class HmiProjectLanguage : BaseLanguage, IProjectLanguage
	{
		public HmiProjectLanguage()
			: base()
		{
		}

		/// <summary>
		/// Exposes languageNumberAfterDelete, one of the field names that NumberFieldName declares
		/// on the manager.
		/// </summary>
		[NotScan]
		public new int OldLanguageNumber => languageNumberAfterDelete;
	}

	[UtahManager]
	[UtahLocal]
	[NumberFieldName("languageNumber", "languageNumberAfterDelete", "LanguageNumber")]
	[Startup(ProjectTargets.Simulation, StartupAttribute.StartupOptions.SimplePropertiesAreVisible)]
	[Startup(ProjectTargets.Device, StartupAttribute.StartupOptions.SimplePropertiesAreVisible)]
	public class HmiProjectLanguageManager : BaseLanguageManager, IProjectLanguageManager
	{
		#region Fields

		/// <summary>
		/// Filled on first read of DeviceFontService.
		/// </summary>
		private IDeviceFontService iDeviceFontService;

		/// <summary>
		/// CheckDefaultObjectsForDeletion determines whether to delete the default language or not
		/// </summary>
		internal DefaultObjectChecks CheckDefaultObjectsForDeletion;

		#endregion

		#region Construction

		public HmiProjectLanguageManager()
			: base(typeof(HmiProjectLanguage))
		{
			this.operationMode = Common.Base.OperationModes.LocalType;
		}

		#endregion

		#region Folder information

		public override void AddFolderInformation(IFolderInfo folderInfo)
		{
			// The project folder gets "Text Library" (TextLanguage sub-id 0), which gets
			// sub-folder 1 with the default name, and sub-folder 1 holds TextLanguage objects.
			// Other folder ids are left unchanged.
			if (folderInfo.Id.HmiType == TypeResolver.Project)
			{
				folderInfo.AddFolder(TypeResolver.TextLanguage, 0, FolderTypes.Project, "Text Library", false);
				return;
			}

			if (folderInfo.Id.HmiType == TypeResolver.TextLanguage && folderInfo.Id.SubId == 0)
			{
				folderInfo.AddFolder(TypeResolver.TextLanguage, 1, FolderTypes.Project, GetDefaultFolderName(null), false);
				return;
			}

			if (folderInfo.Id.HmiType == TypeResolver.TextLanguage && folderInfo.Id.SubId == 1)
			{
				folderInfo.AddType(TypeResolver.TextLanguage);
				return;
			}


		}

		#endregion

		#region implemenation of IHmiObjects
		/// <summary>
		/// This is called by the copier.
		/// </summary>
		public override IHmiObject CopyHmiObject(IHmiObject source,
				HmiObjectHandle parent, string name, CopyOptions options,
				IDictionary initData, Guid id, ICopier copier)
		{
			IHmiObject hmiObject = base.CopyHmiObject(source, parent, name, options, initData, id, copier);

			// Used SaveObject() instead of IsDirty = true;  
			// only applicable in case of New projects
			if (hmiObject != null)
			{
				// Each non-null copy is saved immediately; a null result passes through unsaved.
				this.SaveObject(hmiObject);
			}
			return hmiObject;
		}
		#endregion

		#region overrides

		public override void PostAttach()
		{
			base.PostAttach();

			this.Context.EnsureServiceStarted("Siemens.Welrator.Hmi.Utah.Common.Services.FontService");
		}

		protected override PreDetachResult DoPreDetach(bool canCloseQuery)
		{
			// The messages are disposed only when the detach is not merely a close query.
			if (canCloseQuery == false)
			{
				LanguageSystemMessages.Dispose();
			}

			return base.DoPreDetach(canCloseQuery);
		}

		private void ValidateNumberProperty(int value)
		{
			// Values 32 and above throw, matching MaximumNumberOfLanguages; negative values are
			// not checked here.
			if (value >= 32)
				throw new LanguageSystemException(LanguageSystemMessages.GetMessage(ReasonId.LanguagebeyondLimit, 32), ReasonId.LanguagebeyondLimit);
		}

		#endregion

		#region BaseLanguageManager overrides

		protected override Type TextObjectType
		{
			get
			{
				return TypeResolver.TextObject;
			}
		}

		protected override Type LanguageSettingType
		{
			get
			{
				return typeof(HmiProjectLanguageSettings);
			}
		}
		public override int MaximumNumberOfLanguages
		{
			get
			{
				return 32;
			}
		}

		/// <summary>
		/// DoInitializeDataAccess called in PrepareData() which will be called already in Init()
		/// and also if the Folder with this manager is opened, but the manager isn't started.
		/// </summary>
		protected override void DoInitializeDataAccess()
		{
			IHmiObjectCollection languageCollection = this.LanguageCollection;

			// With no languages and outside a copy-paste project, the settings database is
			// readied, then a language named after the current UI culture becomes the editing and
			// reference language and cannot be deleted.
			if (languageCollection.Count == 0)
			{
				if ("CopyPaste".Equals(Context.ProjectPurpose) == false)
				{
					this.LanguageSettingsManager.DataAccess.EnsureDatabaseAccessInitialized();
					// No Language found! Create one language!
					IHmiObject language = base.CreateHmiObject(FolderHandle, CultureInfo.CurrentUICulture.Name);

					this.EditingLanguageName = language.Name;
					this.ReferenceLanguageName = language.Name;
					language.Undeletable = true;
				}
			}
			else
			{
				// We should also be able delete added language
				// on the fly with the project and should be created back.
				IHmiProject project = this.Context.Project as IHmiProject;
				// A default-named device template without a UI-culture language is rebuilt. A
				// non-template default-named device project, or a template that already has it,
				// falls through unchanged.
				if (project != null && project.ProjectTarget == ProjectTargets.Device && project.IsDefaultName)
				{
					IHmiProject hpro = project;
					if (hpro.IsTemplate)
					{

						bool Languagefound = false;

						foreach (IHmiObject item in languageCollection)
						{
							if (item.Name == CultureInfo.CurrentUICulture.Name)
							{
								Languagefound = true;
								break;
							}
						}
						if (!Languagefound)
						{
							try
							{
								CheckDefaultObjectsForDeletion = new DefaultObjectChecks();

								foreach (IHmiObject item in languageCollection)
								{
									if (item != null)
									{
										CheckDefaultObjectsForDeletion.languageDeleted.Add(item.Name);
									}
								}
								// Names are collected first so that deleting does not change the
								// collection being iterated. Each name is then deleted, and one
								// UI-culture language is created and recorded as languageCreated.
								foreach (string item in CheckDefaultObjectsForDeletion.languageDeleted)
								{
									if (base.LanguageCollection.GetLangague(item) is BaseLanguage hqs)
									{
										hqs.BaseDelete();
									}
								}
								{
									// We should see this only for template project, Language is been deleted
									// on the fly, hence creating back the same language.
									IHmiObject hmiObject = base.CreateHmiObject(FolderHandle, CultureInfo.CurrentUICulture.Name);
									CheckDefaultObjectsForDeletion.languageCreated = hmiObject.Name;
									this.EditingLanguageName = hmiObject.Name;
									this.ReferenceLanguageName = hmiObject.Name;
									hmiObject.Undeletable = true;
								}
							}
							catch (SystemException ex)
							{
								// Failures are logged and not rethrown, so initialisation
								// continues.
								LanguageDebug.LogException(this, ex);
							}
						}
					}
				}
				else
				{
					try
					{
						ILanguageCollection collection = this.LanguageCollection;
						if (collection != null)
						{
							// Explore the current cultures of the project for which the application
							// is running.
							if (CultureMappingService != null)
							{
								// Project and UI cultures are explored before the validity checks
								// below.
								CultureMappingService.ExploreProjectCultures(this);
								CultureMappingService.ExploreUICultures();
							}

							ILanguage editingLanguage = this.EditingLanguage;
							ILanguage referenceLanguage = this.ReferenceLanguage;
							string foundValidLanguageName = null;
							// A valid editing language is kept. Otherwise a valid reference
							// language is used, and failing that the first valid language with a
							// different name. A null editing language leaves the name unset, which
							// leads to creating a new language below.
							if (editingLanguage != null)
							{
								if (!editingLanguage.IsValid)
								{
									if (referenceLanguage != null && referenceLanguage.IsValid)
									{
										foundValidLanguageName = referenceLanguage.Name;
									}
									// Try to find another valid language
									if (foundValidLanguageName == null)
									{
										// No valid reference language found, so select any other valid language.
										foreach (object item in collection)
										{
											if (item != null && item is IHmiObject)
											{
												ILanguage language = item as ILanguage;
												if (language != null && language.IsValid && language.Name != this.EditingLanguageName)
												{
													this.EditingLanguageName = language.Name;
													foundValidLanguageName = language.Name;
													break;
												}
											}
										}
									}
									else
									{
										this.EditingLanguageName = foundValidLanguageName;
									}
								}
								else
								{
									foundValidLanguageName = editingLanguage.Name;
								}
							}

							if (referenceLanguage != null &&
								!referenceLanguage.IsValid)
							{
								// An invalid reference language follows the chosen valid name;
								// without one it stays as it is until the creation step resets it.
								if (foundValidLanguageName != null)
								{
									this.ReferenceLanguageName = foundValidLanguageName;
								}
							}

							if (foundValidLanguageName == null)
							{
								IHmiObject language = base.CreateHmiObject(FolderHandle, CultureInfo.CurrentUICulture.Name);
								this.EditingLanguageName = language.Name;
								this.ReferenceLanguageName = language.Name;

								language.Undeletable = true;
							}
						}
					}
					catch (SystemException ex)
					{
						LanguageDebug.LogException(this, ex);
					}
				}
			}

		}

		#endregion

		internal IDeviceFontService DeviceFontService
		{
			get
			{
				// A null lookup result is not cached, so the lookup is retried on the next read.
				if (iDeviceFontService == null)
				{
					iDeviceFontService = Context.GetService(typeof(IDeviceFontService)) as IDeviceFontService;
				}
				return iDeviceFontService;
			}
		}

		#region public properties

		public new IProjectLanguage EditingLanguage
		{
			get
			{
				// Returns null when the base editing language is not an IProjectLanguage; the same
				// holds for ReferenceLanguage.
				return base.EditingLanguage as IProjectLanguage;
			}
			set
			{
				base.EditingLanguage = value;
			}
		}

		public new IProjectLanguage ReferenceLanguage
		{
			get
			{
				return base.ReferenceLanguage as IProjectLanguage;
			}
			set
			{
				base.ReferenceLanguage = value;
			}
		}

		#endregion

	}
}
