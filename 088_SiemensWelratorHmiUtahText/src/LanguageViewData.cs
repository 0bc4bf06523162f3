/*
 * Keeps a list of the project's language cultures in step with the language manager's collection,
 * and raises LanguageViewDataChanged when a culture is added or removed or when the editing or
 * reference language changes. The constructor fills the list from GetLanguages and subscribes to
 * the collection's add and remove events and to the settings' change event, and Dispose detaches
 * those handlers again. Requests to create or delete a language and to set the editing or
 * reference language all go through one transaction method. That method opens a transaction,
 * performs the change in Do, commits or rolls back, and reports language errors to the user.
 * Afterwards it re-announces the current setting if that differs from the requested name.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using System;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.Interfaces.UI;
using Siemens.Welrator.Hmi.Utah.Common.Localize;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Text.Managers;
using SystemDiagnosis = Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService;
using System.Reflection;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// This class provides the functionality to handle the data of ProjectLanguageManager.
    /// </summary>
    public class LanguageViewData : IDisposable
    {
        /// <summary>
        /// Read right away in the constructor, so the manager host must supply it; cleared by
        /// Dispose.
        /// </summary>
        private IProjectLanguageManager projectLanguageManager;
        /// <summary>
        /// Source and target of editing and reference language names; its change event drives
        /// OnLanguageSettingChanged.
        /// </summary>
        private IProjectLanguageSettings projectLanguageSetting;
        private IHmiObjects textManager;
        private IHmiObjects imageManager;
        /// <summary>
        /// Only the screen item manager is null-checked before use; Do uses it to refresh
        /// date/time, graphic view and graphic IO fields after a language is created.
        /// </summary>
        private IHmiObjects screenItemManager;
        /// <summary>
        /// Cultures of the current project languages, without duplicates, because UpdateNameList
        /// checks Contains before adding; filled at construction and kept current by the add and
        /// remove handlers.
        /// </summary>
        private CultureInfoXCollection langaugeCultures;
        private ITransactionHost iTransactionHost;
        private Siemens.Welrator.Hmi.Utah.Common.Base.IContext context;
        private Siemens.Welrator.Hmi.Utah.Text.LanguageSnapIn languageSnapIn;

        /// <summary>
        /// Signals that the language view data has changed.
        /// </summary>
        internal event LanguageViewDataChangedHandler LanguageViewDataChanged;
        /// <summary>
        /// Collection returned by the manager; its add and remove events call UpdateNameList so the
        /// culture list follows it.
        /// </summary>
        private IHmiObjectCollection lanaguageCollection;
        /// <summary>
        /// Created lazily on the first read of SafeResourceManager.
        /// </summary>
        private SafeResourceManager safeResourceManager;
        private const int LIMIT_PROGRESSBAR = 200;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="managerHost">with included ProjectLanguageManager</param>
        /// <param name="languageSnapIn"></param>
        public LanguageViewData(IManagerHost managerHost, Siemens.Welrator.Hmi.Utah.Text.LanguageSnapIn languageSnapIn)
        {
            this.languageSnapIn = languageSnapIn;
            // Each `as` cast yields null when the host returns another type;
            // projectLanguageManager is dereferenced two lines below, so it must not be null.
            this.projectLanguageManager = managerHost[TypeResolver.TextLanguage] as IProjectLanguageManager;
            this.textManager = managerHost[TypeResolver.TextObject] as IHmiObjects;
            this.imageManager = managerHost[TypeResolver.TextImage] as IHmiObjects;
            this.screenItemManager = managerHost[TypeResolver.ScreenItem] as IHmiObjects;

            this.langaugeCultures = new CultureInfoXCollection();
            this.lanaguageCollection = this.projectLanguageManager.GetLanguages();
            // A null or empty collection leaves the culture list empty.
            if (this.lanaguageCollection != null && this.lanaguageCollection.Count > 0)
            {
                using (this.lanaguageCollection)
                {
                    foreach (object obj in this.lanaguageCollection)
                    {
                        // Each item adds its culture; the Added notifications raised here reach no
                        // one, since no handler can be attached before the constructor returns.
                        UpdateNameList(obj);
                    }
                }
            }
            // Handlers are attached only when the collection supports events; otherwise the
            // culture list is never updated after construction.
            if (this.lanaguageCollection is IHmiObjectCollectionEvents)
            {
                ((IHmiObjectCollectionEvents)this.lanaguageCollection).ObjectAddedEvent += new Common.Base.HmiObjectEventHandler(OnLanguageAdded);
                ((IHmiObjectCollectionEvents)this.lanaguageCollection).ObjectRemovedEvent += new Common.Base.HmiObjectEventHandler(OnLanguageRemoved);
            }

            ILanguageSettingsManager languageSettingsManager = managerHost[TypeResolver.TextLanguageSettings] as ILanguageSettingsManager;
            // languageSettingsManager is dereferenced without a check, so the host must supply it.
            this.projectLanguageSetting = languageSettingsManager.LanguageSettings as IProjectLanguageSettings;
            if (this.projectLanguageSetting != null)
            {
                if (this.projectLanguageSetting is IHmiObjectEvents)
                {
                    ((IHmiObjectEvents)this.projectLanguageSetting).ObjectChangedEvent += OnLanguageSettingChanged;
                }
            }
        }


        #region IDisposable Members

        /// <summary>
        /// Detaches all handlers so the collection and settings stop calling back, and clears the
        /// list. Afterwards EditingLanguage returns an empty string, but Context,
        /// ReferenceLanguage, CanCreateProjectLanguage and the set methods dereference cleared
        /// fields and throw NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            Keyboard.Reset();

            if (this.langaugeCultures != null)
            {
                this.langaugeCultures.Clear();
                this.langaugeCultures = null;
            }
            if (this.projectLanguageManager != null)
            {
                this.projectLanguageManager = null;
            }
            if (this.lanaguageCollection != null)
            {
                if (this.lanaguageCollection is IHmiObjectCollectionEvents)
                {
                    ((IHmiObjectCollectionEvents)this.lanaguageCollection).ObjectAddedEvent -= new HmiObjectEventHandler(OnLanguageAdded);
                    ((IHmiObjectCollectionEvents)this.lanaguageCollection).ObjectRemovedEvent -= new HmiObjectEventHandler(OnLanguageRemoved);
                }
                this.lanaguageCollection.Dispose();
                this.lanaguageCollection = null;
            }
            if (this.projectLanguageSetting != null)
            {
                if (this.projectLanguageSetting is IHmiObjectEvents)
                {
                    ((IHmiObjectEvents)this.projectLanguageSetting).ObjectChangedEvent -= OnLanguageSettingChanged;
                }
                this.projectLanguageSetting = null;
            }
            this.languageSnapIn = null;
        }

        #endregion

        /// <summary>
        /// Cached from the manager on the first read; later reads return the cached value.
        /// </summary>
        public IContext Context
        {
            get
            {
                if (this.context == null)
                {
                    this.context = projectLanguageManager.Context;
                }
                return this.context;
            }
        }   

        /// <summary>
        /// Gets the language SnapIn.
        /// </summary>
        /// <value>The language SnapIn.</value>
        public Siemens.Welrator.Hmi.Utah.Text.LanguageSnapIn LanguageSnapIn
        {
            get
            {
                return this.languageSnapIn;
            }
        }

        /// <summary>
        /// Gets the ProjectLanguages. 
        /// </summary>
        /// <value>List with the cultures of the ProjectLanguages.</value>
        public CultureInfoXCollection ProjectLanguages
        {
            get
            {
                return langaugeCultures;
            }
        }

        /// <summary>
        /// create new project Language
        /// </summary>
        /// <param name="Name">CultureName</param>
        public void CreateProjectLanguage(string Name)
        {
            // Names that are not installed culture names are ignored without any message.
            if (CultureInfoX.IsInstalledCultureName(Name))
            {
                DoWithUtahTransaction(Name, Action.Added);
            }
        }

        /// <summary>
        /// delete a project Language, once the user agreed
        /// </summary>
        /// <param name="culture">Culture of the language</param>
        public void DeleteProjectLanguage(CultureInfoX culture)
        {
            // A null culture, or any answer other than Yes, leaves the language in place.
            if (culture != null && ShowAskForDeleteProjectLanguage(culture.Name) == DialogResult.Yes)
            {
                DoWithUtahTransaction(culture.Name, Action.Removed);
            }
        }

        /// <summary>
        /// Asks whether a project language shall be deleted.
        /// </summary>
        /// <param name="languageName">CultureName</param>
        private DialogResult ShowAskForDeleteProjectLanguage(string languageName)
        {
            // Stays None when a service or string is missing, so the caller treats that like a No
            // and does not delete.
            DialogResult retValue = DialogResult.None;
            IUIErrorService errorService = this.languageSnapIn.Context.GetService(typeof(IUIErrorService)) as IUIErrorService;
            IWorkbenchFrame workbenchFrame = this.languageSnapIn.Context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
            MultiLanguageString title1 = new MultiLanguageString("AskForDeleteProjectLanguage.Title", typeof(LanguageSnapIn));
            // The language name is supplied as both format arguments of the localized text.
            MultiLanguageString message1 = new MultiLanguageString("AskForDeleteProjectLanguage.Text", typeof(LanguageSnapIn), new object[]{languageName, languageName});

            if (errorService != null && workbenchFrame!=null && title1!=null && message1!=null)
            {
                retValue = errorService.DisplayErrorMessage(workbenchFrame.MainFrame, MessageBoxButtons.YesNo, UIErrorServiceLevel.Information, title1.ToString(), message1.ToMultilineString());
            }
            return retValue;
        }

        /// <summary>
        /// set and get the editing language
        /// </summary>
        public string EditingLanguage
        {
            get
            {
                // Returns an empty string instead of throwing when the manager is null, for
                // example after Dispose.
                if (this.projectLanguageManager != null)
                {
                    return this.projectLanguageManager.EditingLanguageName;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // Uses the TransactionHost property as the transaction host, which may be null.
                DoWithUtahTransaction(value, Action.EditLanguage);
            }
        }

        public String ReferenceLanguage
        {
            get
            {
                // Unlike EditingLanguage, this getter has no null check on the manager.
                return this.projectLanguageManager.ReferenceLanguageName;
            }
            set
            {
                DoWithUtahTransaction(value, Action.ReferenceLanguage);
            }
        }

        public CultureInfoX EditingLanguageCulture
        {
            get
            {
                // Throws when the manager has no editing language object.
                return this.projectLanguageManager.EditingLanguage.CultureInfo;
            }
        }

        public CultureInfoX ReferenceLanguageCulture
        {
            get
            {
                return this.projectLanguageManager.ReferenceLanguage.CultureInfo;
            }
        }

        /// <summary>
        /// With no host, it falls back to the property setter, which uses the TransactionHost
        /// property; otherwise the given host opens the transaction.
        /// </summary>
        public void SetEditingLanguage(string value, ITransactionHost transactionHost)
        {
            if (transactionHost == null)
            {
                this.EditingLanguage = value;
            }
            else
            {
                DoWithUtahTransaction(value, Action.EditLanguage, transactionHost);
            }
        }

        public void SetReferenceLanguage(string value, ITransactionHost transactionHost)
        {
            if (transactionHost == null)
            {
                this.ReferenceLanguage = value;
            }
            else
            {
                DoWithUtahTransaction(value, Action.ReferenceLanguage, transactionHost);
            }
        }

        /// <summary>
        /// Default host used by the property setters and by any call that passes no host.
        /// </summary>
        public ITransactionHost TransactionHost
        {
            get { return iTransactionHost; }
            set { iTransactionHost = value; }
        }


        /// <summary>
        /// Get_LanguageCollection
        /// </summary>
        public IHmiObjectCollection LanguageCollection
        {
            get { return lanaguageCollection; }
        }

        /// <summary>
        /// Get_IProjectLanguageSetting
        /// </summary>
        public IProjectLanguageSettings ProjectLanguageSetting
        {
            get { return projectLanguageSetting; }
        }

        /// <summary>
        /// Can a project language be created?
        /// </summary>
        public bool CanCreateProjectLanguage
        {
            get
            {
                // Allows at most 32 project languages: with 31 it returns true and the 32nd may be
                // created; with 32 it returns false.
                return this.LanguageCollection.Count < 32;
            }
        }

        /// <summary>
        /// Handles the language collection changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="he">The <see cref="Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectEventArgs"/> instance containing the event data.</param>
        private void OnLanguageAdded(object sender, HmiObjectEventArgs he)
        {
            // Exceptions from UpdateNameList, including ones thrown by LanguageViewDataChanged
            // listeners, are logged here and do not reach the collection that raised the event.
            try
            {
                if (he != null)
                {
                    UpdateNameList(he.Object);
                }
            }
            catch (SystemException ex)
            {
                LanguageSnapinDebug.LogException(this, ex);
            }
        }

        /// <summary>
        /// Handles the language collection changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="he">The <see cref="Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectEventArgs"/> instance containing the event data.</param>
        private void OnLanguageRemoved(object sender, HmiObjectEventArgs he)
        {
            try
            {
                if (he != null)
                {
                    // Passing false removes the culture and raises a Removed notification, but
                    // only if the culture was in the list.
                    UpdateNameList(he.Object, false);
                }
            }
            catch (SystemException ex)
            {
                LanguageSnapinDebug.LogException(this, ex);
            }
        }

        /// <summary>
        /// Handles the language setting changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="Siemens.Welrator.Hmi.Utah.Common.Base.ObjectChangedEventArgs"/> instance containing the event data.</param>
        private void OnLanguageSettingChanged(object sender, ObjectChangedEventArgs args)
        {
            try
            {
                if (args != null)
                {
                    CultureInfoX culture = null;
                    Action changeAction = Action.None;
                    // Only the editing and reference name properties are handled; any other
                    // property name raises nothing. The culture is built from the settings'
                    // current value, not from the event arguments.
                    switch (args.PropertyName)
                    {
                        case "EditingLanguageName":
                            {
                                culture = CultureInfoX.CreateCulture(projectLanguageSetting.EditingLanguageName);
                                changeAction = Action.EditLanguage;
                            }
                            break;
                        case "ReferenceLanguageName":
                            {
                                culture = CultureInfoX.CreateCulture(projectLanguageSetting.ReferenceLanguageName);
                                changeAction = Action.ReferenceLanguage;
                            }
                            break;
                    }
                    // A notification is raised only when a culture was built.
                    if (culture != null)
                    {
                        NotifyUpdate(culture, changeAction);
                    }
                }
            }
            catch (SystemException ex)
            {
                LanguageSnapinDebug.LogException(this, ex);
            }
        }

        /// <summary>
        /// Updates the name list.
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void UpdateNameList(object obj)
        {
            UpdateNameList(obj, true);
        }

        /// <summary>
        /// Notifies the update.
        /// </summary>
        /// <param name="culture">The culture.</param>
        /// <param name="action">The action.</param>
        private void NotifyUpdate(CultureInfoX culture, Action action)
        {
            // Raises nothing when no handler is attached.
            if (LanguageViewDataChanged != null)
            {
                LanguageViewDataChanged(this, new LanguageEventArgs(culture, action));
            }
        }

        /// <summary>
        /// Updates the name list.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <param name="add">if set to <c>true</c> [add].</param>
        private void UpdateNameList(object obj, bool add)
        {
            // Objects that are not IProjectLanguage are ignored. The Contains checks keep the list
            // free of duplicates and make sure each Added or Removed notification matches a real
            // change of the list.
            if (obj != null)
            {
                IProjectLanguage _Cs = obj as IProjectLanguage;
                if (_Cs != null)
                {
                    CultureInfoX culture = _Cs.CultureInfo;
                    if (add)
                    {
                        if (!langaugeCultures.Contains(culture))
                        {
                            langaugeCultures.Add(culture);
                            NotifyUpdate(culture, Action.Added);
                        }
                    }
                    else
                    {
                        if (langaugeCultures.Contains(culture))
                        {
                            langaugeCultures.Remove(culture);
                            NotifyUpdate(culture, Action.Removed);
                        }
                    }
                }
            }
        }

        private void DoWithUtahTransaction(string value, Action action)
        {
            this.DoWithUtahTransaction(value, action, null);
        }

        /// <summary>
        /// Picks the localized transaction title for the action. For Added it first checks the
        /// 32-language limit; when the limit is reached it shows the message box and returns before
        /// any transaction is opened, and CheckLanguageSettingChange does not run. An action not
        /// listed leaves the message key empty.
        /// </summary>
        private void DoWithUtahTransaction(string value, Action action, ITransactionHost transactionHost)
        {
            UtahTransaction utahTransaction = null;
            string message = string.Empty;
            switch (action)
            {
                case Action.Added:   //"Create language"
                    if (!Get_CanCreateProjectLanguage())
                    {
                        return;
                    }
                    message = "CreateLanguage";
                    break;
                case Action.Removed: // Delete Language
                    message = "DeleteLanguage";
                    break;
                case Action.EditLanguage:
                    message = "SetEditingLanguage";
                    break;
                case Action.ReferenceLanguage:
                    message = "SetReferenceLanguage";
                    break;
            }

            // Surround the function call with a try/finally so that Dispose will always be called.
            try
            {
                // start a new transaction, 
                if (transactionHost != null)
                {
                    // A host passed by the caller takes precedence over the TransactionHost
                    // property.
                    utahTransaction = UtahTransaction.CreateTransaction(new MultiLanguageString(message, typeof(LanguageSnapIn)), transactionHost);
                }
                else
                {
                    utahTransaction = UtahTransaction.CreateTransaction(new MultiLanguageString(message, typeof(LanguageSnapIn)), this.TransactionHost);
                }

                // Any exception thrown here skips the commit below and reaches the catch blocks.
                Do(value, action);

                if (utahTransaction != null)
                {
                    // Commits only when a transaction was actually created.
                    UtahTransaction.FinishUtahTransaction(utahTransaction, true);
                }
            }
            catch (LanguageSystemException he)
            {
                // Rolls back, logs the error and shows it to the user; the method then continues
                // with CheckLanguageSettingChange.
                UtahTransaction.FinishUtahTransaction(utahTransaction, false);
                LanguageSnapinDebug.LogException(this, he);
                DisplayMessage(he);
            }
            catch (Exception ex)
            {
                UtahTransaction.FinishUtahTransaction(utahTransaction, false);
                LanguageSnapinDebug.LogException(this, ex);
                // Exceptions thrown by a method called through reflection in Do arrive wrapped,
                // for example as TargetInvocationException, so a wrapped language error is
                // unwrapped and shown like a direct one.
                if (ex.InnerException is LanguageSystemException)
                {
                    DisplayMessage(ex.InnerException as LanguageSystemException);
                }
                else
                {
                    // Any other error is rethrown after the rollback, so
                    // CheckLanguageSettingChange is skipped for it.
                    throw;
                }
            }
            finally
            {
                // Runs on commit, rollback and rethrow alike, so the transaction is always
                // disposed.
                if (utahTransaction != null)
                {
                    ((IDisposable)utahTransaction).Dispose();
                }
            }
            // Also runs after a language error was handled, so a rejected change re-announces the
            // language that is still set.
            CheckLanguageSettingChange(action, value);
        }

        /// <summary>
        /// Carries out one action against the manager and the settings; it is called only from
        /// inside the transaction above.
        /// </summary>
        private void Do(string culturename, Action action)
        {
            switch (action)
            {
                case Action.Added:
                    // Checks the limit again; when the limit is reached it only shows the message
                    // and creates nothing.
                    if (!this.Get_CanCreateProjectLanguage()) break;

                    // Timing starts and ends only when a debug manager exists; they have no effect
                    // on the result.
                    if (SnapInMain.Instance.DebugManager != null) SnapInMain.Instance.DebugManager.TimeDebugStart("Language.Create");
                    // The new language object goes into the manager's folder; the collection's
                    // ObjectAddedEvent, when the collection supports events, then adds its culture
                    // to the list.
                    projectLanguageManager.CreateHmiObject(projectLanguageManager.FolderHandle, culturename);
                    if (SnapInMain.Instance.DebugManager != null) SnapInMain.Instance.DebugManager.TimeDebugEnd("Language.Create", "Language.Create");

                    if (SnapInMain.Instance.DebugManager != null) SnapInMain.Instance.DebugManager.TimeDebugStart("Language.Create.UpdateFieldOnObjectChange");
                    if (this.screenItemManager != null)
                    {
                        // Selects screen items of the six listed date/time field, graphic view and
                        // graphic IO field subtypes, each in two variants, so they can refresh for
                        // the new language.
                        MemberSelector memberSelector = new MemberSelector(new ExcludeFilter(true, true, true), new OrFilter(new IMemberSelectorFilter[] {
	                        new SubTypeFilter("Siemens.Welrator.Hmi.Utah.GraphX.DateTimeField"),
	                        new SubTypeFilter("Siemens.Welrator.Hmi.Utah.GraphX.GraphicView"),
                            new SubTypeFilter("Siemens.Welrator.Hmi.Utah.GraphX.GraphicIOField"),

                            new SubTypeFilter("Siemens.Welrator.Hmi.Utah.GraphXWeb.DateTimeField"),
	                        new SubTypeFilter("Siemens.Welrator.Hmi.Utah.GraphXWeb.GraphicView"),
                            new SubTypeFilter("Siemens.Welrator.Hmi.Utah.GraphXWeb.GraphicIOField")}), null);
                        using (IHmiObjectCollection hmiObjectCollection = (IHmiObjectCollection)screenItemManager.GetHmiObjectCollection(null, memberSelector))
                        {
                            foreach (IHmiObject hmiObject in hmiObjectCollection)
                            {
                                if (hmiObject != null)
                                {
                                    Type subType = hmiObject.SubType;
                                    if (subType != null)
                                    {
                                        // Subtypes without a public method of that name are
                                        // skipped; the method is invoked with a null target, as a
                                        // static method that receives the item's base object.
                                        MethodInfo method = subType.GetMethod("UpdateFieldOnObjectChange");
                                        if (method != null)
                                        {
                                            method.Invoke(null, new object[] { hmiObject.BaseHmiObject });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (SnapInMain.Instance.DebugManager != null) SnapInMain.Instance.DebugManager.TimeDebugEnd("Language.Create.UpdateFieldOnObjectChange", "Language.Create.UpdateFieldOnObjectChange");
                    break;

                case Action.Removed:
                    // A name with no matching language object deletes nothing; the
                    // ObjectRemovedEvent then updates the list.
                    IHmiObject _IHmiObject = projectLanguageManager.GetHmiObject(culturename);
                    if (_IHmiObject != null)
                    {
                        _IHmiObject.Delete();
                    }
                    break;

                case Action.EditLanguage:
                    // The old name is read before the new one is written. Writing the setting
                    // raises its ObjectChangedEvent when it supports events, which
                    // OnLanguageSettingChanged turns into an EditLanguage notification.
                    string oldEditingName = this.projectLanguageSetting.EditingLanguageName;
                    this.projectLanguageSetting.EditingLanguageName = culturename;

                    ILanguage oldEditingLanguage = projectLanguageManager.GetHmiObject(oldEditingName) as ILanguage;
                    ILanguage EditingLanguage = projectLanguageManager.GetHmiObject(culturename) as ILanguage;
                    if (oldEditingLanguage != null && oldEditingLanguage.IsEditingLanguage == false)
                    {
                    }
                    if (EditingLanguage != null && EditingLanguage.IsEditingLanguage == true)
                    {
                    }
                    break;

                case Action.ReferenceLanguage:
                    // Same order as for the editing language: the old name is read first, then the
                    // new name is written, which can trigger a ReferenceLanguage notification
                    // through OnLanguageSettingChanged.
                    string oldReferenceName = this.projectLanguageSetting.ReferenceLanguageName;
                    this.projectLanguageSetting.ReferenceLanguageName = culturename;

                    ILanguage oldReferenceLanguage = projectLanguageManager.GetHmiObject(oldReferenceName) as ILanguage;
                    ILanguage ReferenceLanguage = projectLanguageManager.GetHmiObject(culturename) as ILanguage;
                    if (oldReferenceLanguage != null && oldReferenceLanguage.IsReferenceLanguage == false)
                    {
                    }
                    if (ReferenceLanguage != null && ReferenceLanguage.IsReferenceLanguage == true)
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// Notifies only when the setting after the attempt differs from the requested name. For
        /// example, if "fr-FR" was requested but the setting is still "de-DE", listeners get the
        /// de-DE culture so views show the real state. No notification is raised when the names
        /// match or when the current culture is not in the list.
        /// </summary>
        private void CheckLanguageSettingChange(Action action, string culturename)
        {
            //handle other affected langages
            switch (action)
            {
                case Action.EditLanguage:
                    if (culturename != this.projectLanguageSetting.EditingLanguageName)
                    {
                        CultureInfoX culture = this.langaugeCultures.Find(this.projectLanguageSetting.EditingLanguageName);

                        if (culture != null)
                        {
                            NotifyUpdate(culture, action);
                            return;
                        }
                    }
                    break;
                case Action.ReferenceLanguage:
                    {
                        if (culturename != this.projectLanguageSetting.ReferenceLanguageName)
                        {
                            CultureInfoX culture = this.langaugeCultures.Find(this.projectLanguageSetting.ReferenceLanguageName);
                            if (culture != null)
                            {
                                NotifyUpdate(culture, Action.ReferenceLanguage);
                                return;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Built on the first read from the resource manager of the language collection's manager,
        /// then reused.
        /// </summary>
        internal SafeResourceManager SafeResourceManager
        {
            get
            {
                if (safeResourceManager == null)
                {
                    IHmiObjectManagerResources imor = lanaguageCollection.Manager as IHmiObjectManagerResources;
                    safeResourceManager = new SafeResourceManager(imor.ResourceManager);
                }
                return safeResourceManager;
            }
        }

        /// <summary>
        /// Displays the message.
        /// </summary>
        /// <param name="ex">The exception.</param>
        private void DisplayMessage(LanguageSystemException ex)
        {
            // NoResult errors, such as the language limit, go to a message box; all other reasons
            // go to the error output window together with the exception.
            if (ex.Reason == ReasonId.NoResult)
            {
                DisplayMessage(ex.Message, true);
            }
            else
            {
                SystemDiagnosis.ErrorService.ShowOutputWindow();
                SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.Error, 0, MessageLevels.Error, ex.Message, null, ex);
            }
        }

        /// <summary>
        /// Displays the message.
        /// </summary>
        /// <param name="message">The message.</param>
        private void DisplayMessage(string message, bool messagebox)
        {
            // With messagebox true, nothing is shown when the context or a service is missing; the
            // box uses the project name as its title.
            if (messagebox)
            {
                IContext context = languageSnapIn.Context;
                if (context != null)
                {
                    IUIErrorService errorService = context.GetService(typeof(IUIErrorService)) as IUIErrorService;
                    IWorkbenchFrame workbenchFrame = context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;

                    if (errorService != null && workbenchFrame != null)
                    {
                        errorService.DisplayErrorMessage(workbenchFrame.MainFrame, MessageBoxButtons.OK, UIErrorServiceLevel.Severe, context.Project.Name, message);
                    }
                }
            }
            else
            {
                SystemDiagnosis.ErrorService.ShowOutputWindow();
                SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.Error, 0, MessageLevels.Error, message);
            }
        }


        /// <summary>
        /// Shows the NoResult message for the 32-language limit and returns false; returns true
        /// without any message while a language can still be added.
        /// </summary>
        private bool Get_CanCreateProjectLanguage()
        {
            if (!this.CanCreateProjectLanguage)
            {
                DisplayMessage(LanguageSystemMessages.GetMessage(ReasonId.NoResult, 32), true);
                return false;
            }
            return true;
        }
    }
}
