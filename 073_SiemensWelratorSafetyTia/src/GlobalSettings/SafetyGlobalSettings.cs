/*
 * Keeps the global safety settings: whether safety modifications are currently possible, and which
 * user name goes into the F change history. The flag is stored locally and raises
 * SafetyModificationsPossibleChanged only when its value really changes. The user name is read
 * through a fallback chain: an explicitly set name first, then the UMAC user when the primary
 * project is protected, and otherwise the user name from SystemInfoProvider. Both reading and
 * writing the name cut it to at most 256 characters.
 */
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;

namespace Siemens.Welrator.Safety.Tia.GlobalSettings
{
    internal class SafetyGlobalSettings : AbstractDlc, ISafetyGlobalSettings
    {
        private string m_UsernameForFChangeHistory;
        /// <summary>
        /// Starts as true in the constructor, so modifications count as possible until something
        /// sets them off.
        /// </summary>
        private bool m_SafetyModificationsPossible;

        /// <summary>
        /// This is the username that is used if a change in the fail-safe block would result to the user "Background process"
        /// because a UMAC identity is not availbe. In that case GetUsername returns this value instead.
        /// </summary>
        private const string UsernameForUmacBackgroundProcess = "Background process";

        /// <summary>
        /// Raised only from the SafetyModificationsPossible setter when the stored value changes.
        /// </summary>
        public event EventHandler<EventArgs> SafetyModificationsPossibleChanged;

        protected override void OnPostAttach()
        {
            base.OnPostAttach();
            // The project manager registered here is what GetUmacAuthorization resolves to find
            // the UMAC service of the current project.
            Register<IPrimaryProjectManager>(Dlcs.ProjectManager);
        }

        bool ISafetyGlobalSettings.SafetyModificationsPossible
        {
            get => m_SafetyModificationsPossible;
            set
            {
                // Setting the same value again is ignored, so subscribers are notified only on
                // real transitions.
                if(value != m_SafetyModificationsPossible)
                {
                    m_SafetyModificationsPossible = value;
                    SafetyModificationsPossibleChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        string ISafetyGlobalSettings.UsernameForFChangeHistory
        {
            get
            {
                string username = GetUsername();
                username = GetTruncatedString(username);
                return username;
            }
            // The stored value is cut on write; null or an empty string leaves GetUsername on its
            // fallback path.
            set => m_UsernameForFChangeHistory = GetTruncatedString(value);
        }

        private SafetyGlobalSettings()
        {
            m_SafetyModificationsPossible = true;
            // An empty name makes GetUsername fall back to the UMAC or system user.
            m_UsernameForFChangeHistory = string.Empty;
        }

        /// <summary>
        /// Returns the TIA Windows or if UMAC is active and available the UMAC user
        /// </summary>
        private string GetUsername()
        {
            // An explicitly set name always wins over UMAC and system user names.
            if(!string.IsNullOrEmpty(m_UsernameForFChangeHistory))
            {
                return m_UsernameForFChangeHistory;
            }            
            ISafetyUmacAuthorization safetyUmacAuthorization = GetUmacAuthorization();
            string userName;
            // UMAC is used only when its service is loaded and the project is protected; otherwise
            // the system user name is returned at once.
            if(safetyUmacAuthorization != null && safetyUmacAuthorization.IsProjectProtected)
            {
                try
                {
                    // GetUser may return null, in which case the result is null and the truncation
                    // passes it through unchanged.
                    userName = safetyUmacAuthorization.GetUser()?.Username;
                }
                catch(Siemens.Automation.Umac.BL.Common.Exceptions.IdentityNotAvailableInBackgroundProcessException)
                {
                    userName = UsernameForUmacBackgroundProcess;
                }                
            }
            else
            {
                return SystemInfoProvider.GetUserName();
            }
            return userName;
        }

        private string GetTruncatedString(string value)
        {
            string resultString;
            // For example a 300-character name keeps its first 256 characters, a 256-character
            // name is kept whole, and null stays null.
            if(value != null && value.Length > 256)
            {
                resultString = value.Substring(0, 256);
            }
            else
            {
                resultString = value;
            }
            return resultString;
        }

        private ISafetyUmacAuthorization GetUmacAuthorization()
        {
            IPrimaryProjectManager primaryProjectManager = Resolve<IPrimaryProjectManager>();
            // Any null along the project chain gives null, and a loaded component that does not
            // implement ISafetyUmacAuthorization also gives null through the as cast.
            return GetProjectContext(primaryProjectManager)?.DlcManager.Load(Dlcs.SafetyUmacServiceDlc) as ISafetyUmacAuthorization;
        }

        private ICorePersistence GetCorePersistence(IPrimaryProjectManager projectManager)
        {
            if (projectManager == null)
            {
                return null;
            }

            return projectManager.PrimaryProject?.WorkingContext?.DlcResolver?.Get<ICorePersistence>();
        }

        /// <summary>
        /// Walks from core persistence to its project context to the environment root object,
        /// returning null as soon as any step is missing.
        /// </summary>
        private IWorkingContext GetProjectContext(IPrimaryProjectManager projectManager)
        {
            ICorePersistence corePersistence = GetCorePersistence(projectManager);
            if (corePersistence == null)
            {
                return null;
            }

            ICoreContext projectContext = corePersistence.ProjectContext;
            if (projectContext == null)
            {
                return null;
            }

            ICoreObject envRoot = projectContext.EnvironmentRootObject;
            if (envRoot == null)
            {
                return null;
            }
            return envRoot.GetWorkingContext();
        }
    }
}
