using System;
using System.Collections;
using System.Globalization;

using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// HmiUiLanguageManager is the manager class of UI text.
	/// </summary>
	[
	UtahManager,
	UtahLocal,
	NumberFieldName("languageNumber", "languageNumberAfterDelete", "LanguageNumber")
	]
	public class HmiUiLanguageManager : BaseLanguageManager
	{
		#region Settings

		private Boolean switchOffNameService = false;
		#endregion

		#region ---------------- construction / destruction

		/// <summary>
		/// Constructs a HmiUiLanguageManager.
		/// </summary>
		public HmiUiLanguageManager(): base(typeof(HmiUiLanguage))
		{
		}

		/// <summary>
		/// Adds folder information.
		/// </summary>
		/// <param name="folderInfo">The folder information.</param>
		public override void AddFolderInformation(IFolderInfo folderInfo)
		{
			if(folderInfo.Id.HmiType == TypeResolver.Project)
			{
				//a project has a child type and a child folder
				folderInfo.AddFolder(TypeResolver.TextHmiUiLanguage, 0, FolderTypes.AddNode, GetDefaultFolderName(null), false);
			}
			else if(folderInfo.Id.HmiType == TypeResolver.TextHmiUiLanguage)
			{
				folderInfo.AddType(TypeResolver.TextHmiUiLanguage);
			}
		}

		#endregion

		#region ---------------- public / internal / protected instance properties

		/// <summary>
		/// Gets the HmiText type.
		/// </summary>
		protected override System.Type TextObjectType
		{
			get {return TypeResolver.UITextObject;}
		}

		/// <summary>
		/// Gets the language settings type.
		/// </summary>
		protected override System.Type LanguageSettingType
		{
			get {return typeof(HmiUiLanguageSettings);}
		}
		#endregion

		#region IManager members
		/// <summary>
		/// Gets the maximum number of supported languages
		/// </summary>
		public override int MaximumNumberOfLanguages
		{
			get {return 20;}
		}
		#endregion

		#region ---------------- protected instance methodes

		/// <summary>
		/// Initializes the language manager. Creates UILanguage-objects for those
		/// language-cultures, that are supported by the workbench on actual client but
		/// not found in project database. Sets references language to actual client language.
		/// </summary>
		protected override void DoInitializeDataAccess()
		{
			try
			{
				// Pass culture mapping to collection if available
				ILanguageCollection collection = this.LanguageCollection;
				if(this.CultureMappingService != null)
				{
					this.CultureMappingService.MapCultureNames(collection);
				}

				HmiObjectHandle folderHandle = this.FolderHandle;

				// check if framework service is available
				IWorkbenchFrame wf = UtahApplication.SnapinContext.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
				if (wf != null)
				{
					// get possible cultures
					CultureInfo[] cultures = wf.PossibleCultures;

					// check if all possible cultures are supported by current project
					// otherwise add missing
					for (int i = 0; i < cultures.Length; i++)
					{
						// none neutral culture?
						if (cultures[i] != null && !cultures[i].IsNeutralCulture)
						{
							// check if respective language supported by project
							if (!FindInLanguageCollection(collection, cultures[i].Name))
							{
								// Missing languages are created only for specific cultures,
								// because neutral cultures are skipped. The match is by object
								// name against the culture name, exactly and case-sensitively.
								CreateMissingUiLanguage(collection, folderHandle, cultures[i].Name);
							}
						}
					}
				}

				#region Editing-Reference
				// default at startup --> set language ID of actual culture, as reference
				this.EditingLanguageName = CultureInfo.CurrentUICulture.Name;
				this.ReferenceLanguageName = CultureInfo.CurrentUICulture.Name;
				#endregion
			}
			catch(System.SystemException exc)
			{
				LanguageDebug.LogException(this, exc);
			}
		}

        /// <summary>
        /// Names are reported as not unique while a language is being created without a project
        /// name service.
        /// </summary>
        public override bool HasUniqueNames
        {
            get
            {
                bool hasUniqueNames = false;
                if (!switchOffNameService)
                {
                    hasUniqueNames = base.HasUniqueNames;
                }
                return hasUniqueNames;
            }
        }

        private void CreateMissingUiLanguage(ILanguageCollection collection, HmiObjectHandle parentHandle, string name)
        {
            IContextSupport projSup = Context.Project as IContextSupport;
            // The flag must be set before CreateHmiObject, because HasUniqueNames is queried
            // during creation. The finally block always resets it.
            switchOffNameService = projSup == null || projSup.ProjectMetaInfo == null;
            try
            {
                if (switchOffNameService)
                {
                    Int32 languageNumber = 0;
                    if (collection != null && collection.Count > 0)
                    {
                        System.Collections.Generic.List<int> numberList = new System.Collections.Generic.List<int>();
                        foreach (ILanguage language in collection)
                        {
                            numberList.Add(language.LanguageNumber);
                        }
                        numberList.Sort();
                        // The new number is the highest existing number plus one. Existing numbers
                        // 0, 1 and 4 give 5, and an empty collection gives 0. Gaps are never
                        // reused.
                        languageNumber = numberList[numberList.Count - 1] + 1;
                    }

                    //create with a dedicated number, because no name service is loaded
                    IDictionary dictionary = new Hashtable();
                    dictionary.Add("languageNumber", languageNumber);
                    CreateHmiObject(parentHandle, name, dictionary);
                }
                else
                {
                    CreateHmiObject(parentHandle, name);
                }
            }
            finally
            {
                switchOffNameService = false;
            }
        }

		private static bool FindInLanguageCollection(ILanguageCollection collection, string name)
		{
			if(collection != null)
			{
				foreach(object o in collection)
				{
					if(o != null && o is IHmiObject && ((IHmiObject) o).Name == name)
					{
						return true;
					}
				}
			}
			return false;
		}

		#endregion
	}
}
