/*
 * Manages the HMI UI language settings objects: it adds a project folder for them and keeps their
 * editing and reference language in step with the thread's UI culture. After attach it subscribes
 * to the event manager's "CultureChanged" event, and before a real detach it removes that handler
 * again. On each culture change, both language names point at the UI language object whose name
 * matches the current UI culture.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Localize;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    [UtahManager]
    [UtahLocal]
    public class HmiUiLanguageSettingsManager : BaseLanguageSettingsManager
    {
        public HmiUiLanguageSettingsManager()
            : base(typeof(HmiUiLanguageSettings))
        {
        }

        protected override void DoPostAttach()
        {
            base.DoPostAttach();

            Common.Services.IEventManager eventManager = this.EventManager;
            if (eventManager != null)
            {
                Common.Services.IEvent ev = eventManager.GetEvent("CultureChanged");
                if (ev != null)
                {
                    // Either the event manager or the event may be missing; then no handler is
                    // attached and culture changes are not followed.
                    ev.Targets += new HmiObjectEventHandler(OnCultureChanged);
                }
            }
        }

        protected override PreDetachResult DoPreDetach(bool canCloseQuery)
        {
            // A close query (canCloseQuery true) keeps the subscription, and only the actual
            // detach removes it. The new delegate instance still removes the one added in
            // DoPostAttach, because delegates compare equal by target and method.
            if (!canCloseQuery)
            {
                Common.Services.IEventManager eventManager = this.EventManager;
                if (eventManager != null)
                {
                    Common.Services.IEvent ev = eventManager.GetEvent("CultureChanged");
                    if (ev != null)
                    {
                        ev.Targets -= new HmiObjectEventHandler(OnCultureChanged);
                    }
                }
            }
            return base.DoPreDetach(canCloseQuery);
        }

        /// <summary>add project folder</summary>
        public override void AddFolderInformation(IFolderInfo folderInfo)
        {
            // initialize project folder corresponding to project class
            if (folderInfo.Id.HmiType == TypeResolver.Project)
            {
                folderInfo.AddFolder(TypeResolver.TextHmiUiLanguageSettings, 0, FolderTypes.Project, GetDefaultFolderName(), false);
            }
            // add objects type corresponding to the folder
            else if (folderInfo.Id.HmiType == TypeResolver.TextHmiUiLanguageSettings)
            {
                folderInfo.AddType(TypeResolver.TextHmiUiLanguageSettings);
            }
        }
        private void OnCultureChanged(Object sender, HmiObjectEventArgs e)
        {
            String language = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
            IHmiObjects languageElements = ManagerHost[TypeResolver.TextHmiUiLanguage];
            if (languageElements != null)
            {
                // The lookup is by object name: a UI culture "de-DE" finds a language object named
                // "de-DE". With no match, both settings stay unchanged.
                IHmiObject lang = languageElements.GetHmiObject(language);
                if (lang != null)
                {
                    InternalLanguageSettings.EditingLanguageName = lang.Name;
                    InternalLanguageSettings.ReferenceLanguageName = lang.Name;
                }
            }
        }

        /// <summary>
        /// Gets the type of the managed object.
        /// </summary>
        [NotScan]
        public override System.Type LanguageType
        {
            get
            {
                return TypeResolver.TextHmiUiLanguage;
            }
        }
    }
}
