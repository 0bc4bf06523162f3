/*
 * Returns a project version through one of two handlers fixed at construction. The context
 * constructor takes the controller target's working context. If that scope is not offline, it uses
 * an online handler that reads the compatibility version from the target's target info. Otherwise
 * it uses an offline handler that asks the working context's release management service for the
 * project version. The working-context constructor always uses the offline handler. ProjectVersion
 * simply delegates to whichever handler was chosen.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Lang.SymbolServerModel;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Helper class that gets the project version.
    /// </summary>
    internal sealed class ProjectCompatibilityFeatureSet : IProjectCompatibilityFeatureSet
    {
        private readonly IInternalVersionHandler m_InternalVersionHandler;

        public ProjectCompatibilityFeatureSet(FeatureSetContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // The context's ControllerTarget is dereferenced here, so a context without a target
            // throws at this point.
            var workingContext = context.ControllerTarget.GetWorkingContext();

            // This scope test alone picks the handler. The choice is stored in a readonly field
            // and never changes afterwards.
            if (IecplUtilitiesFacade.Instance.IsScopeNotOffline(workingContext))
            {
                m_InternalVersionHandler = new InternalOnlineProjectCompatibility(context);
            }
            else
            {
                m_InternalVersionHandler = new InternalProjectCompatibility(workingContext);
            }
        }

        /// <summary>
        /// Constructor for PswpPlugIn.
        /// </summary>
        public ProjectCompatibilityFeatureSet(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // No scope check is made here, so this path always reads the version through release
            // management.
            m_InternalVersionHandler = new InternalProjectCompatibility(workingContext);
        }

        /// <summary>
        /// Returns the currently used project version.
        /// </summary>
        Version IProjectCompatibilityFeatureSet.ProjectVersion()
        {
            return m_InternalVersionHandler.GetProjectVersion();
        }

        #region --- Helper types ---

        private sealed class InternalProjectCompatibility : IInternalVersionHandler
        {
            private IWorkingContext WorkingContext { get; set; }

            /// <summary>
            /// Parametrized constructor for OfflineProjectCompatibilityFeatureSet.
            /// </summary>
            public InternalProjectCompatibility(IWorkingContext workingContext)
            {
                if (workingContext == null)
                {
                    throw new ArgumentNullException("workingContext");
                }

                WorkingContext = workingContext;
            }

            /// <summary>
            /// Returns the currently used project version.
            /// </summary>
            public Version GetProjectVersion()
            {
                // The release management service is fetched from the working context on each call
                // rather than cached. Its version is then converted to System.Version.
                var projectVersion = WorkingContextExtensionFacade.Instance.GetCommonService<IReleaseManagementService>(WorkingContext).GetProjectVersion();
                return projectVersion.ToVersion();
            }
        }

        #endregion

        #region --- online project compatibility ---

        private sealed class InternalOnlineProjectCompatibility : IInternalVersionHandler
        {
            private ICoreObject OnlineObject { get; set; }

            public InternalOnlineProjectCompatibility(FeatureSetContext context)
            {
                if (context == null)
                {
                    throw new ArgumentNullException("context");
                }

                // Only the controller target object is kept, so its state is re-read on every
                // version request.
                OnlineObject = context.ControllerTarget;
            }

            /// <summary>
            /// Returns the currently used project version.
            /// </summary>
            public Version GetProjectVersion()
            {
                if (OnlineObject.IsDeleted)
                {
                    // A deleted target throws InvalidOperationException instead of returning a
                    // version.
                    throw new InvalidOperationException("IsServicePackEnabled: Controller target instance is invalid!");
                }

                // The version comes from the target info's CompatibilityVersion, not from any
                // project-level setting.
                return IecplUtilities.GetTargetInfo(OnlineObject).CompatibilityVersion.ToVersion();
            }
        }
        #endregion
    }
}
