using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.FrameApplication.FindReplace;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// This service handles the MRU lists of Find\Replace, (un)registers the MRU events of the
    /// Find\Replace data container and manages the setting id's for storing the Find\Replace
    /// MRU lists via the setting service.
    /// </summary>
    public sealed class FindReplaceMRUService : IDisposable
    {
        private readonly FindReplaceDataContainerDefault m_Findreplace;

        private readonly IWorkingContext m_WorkingContext;

        private const string c_SettingsIdFindMRU =
          @"BlockLogic/Language/Welrator-PlcLanguages-Gui/FindReplaceMRU/Find";

        private const string c_SettingsIdReplaceMRU =
          @"BlockLogic/Language/Welrator-PlcLanguages-Gui/FindReplaceMRU/Replace";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="findreplace">Find/Replace data container default.</param>
        /// <param name="workingContext">Working Context.</param>
        public FindReplaceMRUService(FindReplaceDataContainerDefault findreplace, IWorkingContext workingContext)
        {
            if (findreplace == null)
            {
                throw new ArgumentNullException(@"findreplace");
            }

            if (workingContext == null)
            {
                throw new ArgumentNullException(@"workingContext");
            }

            m_Findreplace = findreplace;
            m_WorkingContext = workingContext;

            m_Findreplace.ButtonClicked += findreplace_ButtonClicked;

            // The restore only appends, so entries already in the container's lists stay ahead of
            // the stored ones.
            RestoreFindReplaceMRUList(FindReplaceButton.Find);
            RestoreFindReplaceMRUList(FindReplaceButton.Replace);

            var settingsService = SettingsService;
            // The setting-changed handler is attached only if the setting already exists at this
            // point, because this class never creates the setting. A setting created later brings
            // no reload until a new instance is built.
            if (settingsService.SettingExists(c_SettingsIdFindMRU))
            {
                settingsService.AddSettingChangedEventHandler(c_SettingsIdFindMRU,
                  OnFindMRUChanged);
            }

            if (settingsService.SettingExists(c_SettingsIdReplaceMRU))
            {
                settingsService.AddSettingChangedEventHandler(c_SettingsIdReplaceMRU,
                  OnReplaceMRUChanged);
            }
        }

        /// <summary>
        /// Unregister events.
        /// </summary>
        public void UnregisterEvents()
        {
            var settingsService = SettingsService;
            // Removal checks for the setting the same way registration did, so it only detaches a
            // handler that could have been attached.
            if (settingsService.SettingExists(c_SettingsIdFindMRU))
            {
                settingsService.RemoveSettingChangedEventHandler(c_SettingsIdFindMRU,
                  OnFindMRUChanged);
            }

            if (settingsService.SettingExists(c_SettingsIdReplaceMRU))
            {
                settingsService.RemoveSettingChangedEventHandler(c_SettingsIdReplaceMRU,
                  OnReplaceMRUChanged);
            }

            if (m_Findreplace != null)
            {
                m_Findreplace.ButtonClicked -= findreplace_ButtonClicked;
            }
        }

        /// <summary>
        /// Returns the working context.
        /// </summary>
        private IWorkingContext WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }

        /// <summary>
        /// Returns the setting service.
        /// </summary>
        private ISettingsService SettingsService
        {
            get
            {
                // The settings service is looked up from the working context on each access rather
                // than being kept in a field.
                return ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ISettingsService>(WorkingContext);
            }
        }

        #region Handling of Find/Replace MRU lists.

        /// <summary>
        /// Handle the button clicked event of the findreplace data container.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Button clicked event arguments.</param>
        private void findreplace_ButtonClicked(object sender, ButtonClickedEventArgs args)
        {
            // The Find list is saved after every button. The Replace list is saved only for
            // Replace and ReplaceAll, because only those buttons use the replacement text.
            StoreFindMRUList();

            switch (args.ButtonClicked)
            {
                case FindReplaceButton.Replace:
                case FindReplaceButton.ReplaceAll:
                    StoreReplaceMRUList();
                    break;
            }
        }

        /// <summary>
        /// Stores the Find MRU list in the setting service.
        /// </summary>
        private void StoreFindMRUList()
        {
            // The list is copied into a string array because the setting holds string[] and the
            // restore reads it back as string[]. An empty list is stored as an empty array.
            var tabelFind = new string[m_Findreplace.FindMRUList.Count];
            m_Findreplace.FindMRUList.CopyTo(tabelFind, 0);

            // The value is written only if the setting already exists, so nothing is saved when it
            // is missing.
            if (SettingsService.SettingExists(c_SettingsIdFindMRU))
            {
                SettingsService.SetValue(c_SettingsIdFindMRU, tabelFind);
            }
        }

        /// <summary>
        /// Stores the Replace MRU list in the setting service.
        /// </summary>
        private void StoreReplaceMRUList()
        {
            var tabelReplace = new string[m_Findreplace.ReplaceWithMRUList.Count];
            m_Findreplace.ReplaceWithMRUList.CopyTo(tabelReplace, 0);

            if (SettingsService.SettingExists(c_SettingsIdReplaceMRU))
            {
                SettingsService.SetValue(c_SettingsIdReplaceMRU, tabelReplace);
            }
        }

        /// <summary>
        /// Loads data from the setting service and fills the Find\ Replace MRU lists.
        /// </summary>
        /// <param name="buttonActionType">Find or Replace button.</param>
        private void RestoreFindReplaceMRUList(FindReplaceButton buttonActionType)
        {
            // Any button other than Find or Replace reads the Find setting, but the inner switch
            // adds nothing for it. ReplaceAll therefore restores no entries.
            var settingsId = c_SettingsIdFindMRU;
            switch (buttonActionType)
            {
                case FindReplaceButton.Find:
                    settingsId = c_SettingsIdFindMRU;
                    break;
                case FindReplaceButton.Replace:
                    settingsId = c_SettingsIdReplaceMRU;
                    break;
            }

            if (SettingsService.SettingExists(settingsId))
            {
                // The stored array is copied into a list, so the loop enumerates that copy rather
                // than the value the service returned.
                var storedEntries = new List<string>(SettingsService.GetValue<string[]>(settingsId));
                foreach (var element in storedEntries)
                {
                    switch (buttonActionType)
                    {
                        case FindReplaceButton.Find:
                            m_Findreplace.FindMRUList.Add(element);
                            break;
                        case FindReplaceButton.Replace:
                            m_Findreplace.ReplaceWithMRUList.Add(element);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reinitialize the Find MRU list.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Setting-changed event arguments.</param>
        private void OnFindMRUChanged(object sender, SettingChangedEventArgs args)
        {
            if (m_Findreplace != null)
            {
                // Clearing first keeps a reload from appending the stored entries after the old
                // ones and doubling every item.
                m_Findreplace.FindMRUList.Clear();
                RestoreFindReplaceMRUList(FindReplaceButton.Find);
            }
        }

        /// <summary>
        /// Reinitialize the Replace MRU list.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Setting-changed event arguments.</param>
        private void OnReplaceMRUChanged(object sender, SettingChangedEventArgs args)
        {
            if (m_Findreplace != null)
            {
                m_Findreplace.ReplaceWithMRUList.Clear();
                RestoreFindReplaceMRUList(FindReplaceButton.Replace);
            }
        }

        #endregion Handling of Find/Replace MRU lists.

        /// <summary>
        /// Dispose the instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose the instance.
        /// </summary>
        /// <param name="disposing">Perform in case of true only.</param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only event detaching is done here. A call with false does nothing.
                UnregisterEvents();
            }
        }
    }
}
