using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.Utilities {  
    /// <summary>
    /// Implementation of <see cref="INotificationTrace"/> in currently running FTIA.
    /// This class will route calls directly to the corresponding Fplugin running in FTIA.
    /// </summary>
    class NotificationTraceProxy : AbstractDlc, INotificationTrace {
        /// <summary>
        /// Traces only when the optional plug-in is present. When it is missing, every call does
        /// nothing.
        /// </summary>
        private const string RealNotificationTrace = "Siemens.Welrator.Safety.FPlugin.NotificationTrace.NotificationTrace";

        private NotificationTraceProxy() {

        }

        protected override void OnPostAttach() {
            // The plug-in is resolved once at attach; if it is absent, Plugin stays null for the
            // life of this object.
            Register<INotificationTrace>(RealNotificationTrace).AllowServiceNotPresent();
            Plugin = Resolve<INotificationTrace>();
        }

        /// <summary>
        /// Reference to the <see cref="INotificationTrace"/> Fplugin running in FTIA.
        /// </summary>
        private INotificationTrace Plugin { get; set; }

        #region Implementation of INotificationTrace

        /// <summary>
        /// Returns true if the actual FTIA has the Fplugin for tracing SCE reactions installed.
        /// Returns false otherwise.
        /// </summary>
        public bool IsFPlugInInstalled {
            get {
                return (Plugin != null);
            }
        }

        public bool IsActive {
            get
            {
                return IsFPlugInInstalled && Plugin.IsActive;
            }
        }

        /// <summary>
        /// Start is guarded only by installation, not by IsActive, since starting is what turns the
        /// trace on.
        /// </summary>
        public void StartTrace() {
            if (IsFPlugInInstalled)
            {
                Plugin.StartTrace();
            }
        }

        /// <summary>
        /// Add the passed ICommand to the list of ICommands known by the Fplugin.
        /// </summary>
        /// <param name="command">the command to add</param>
        public void StartCommand(ICommand command)
        {
            // Commands are passed on only while tracing is active, so commands started before
            // StartTrace are never recorded.
            if (IsActive)
            {
                Plugin.StartCommand(command);
            }
        }


        /// <summary>
        /// Skipped while tracing is inactive, so a command started during an active trace is not
        /// ended here once tracing stops.
        /// </summary>
        public void EndCommand(ICommand command, bool remove = false)
        {
            if (IsActive)
            {
                Plugin.EndCommand(command, remove);
            }
        }

        /// <summary>
        /// Suspend FIO changes notification while working with Multiuser project.
        /// </summary>
        public void MultiUserProjectClosed()
        {
            // Passed on whenever the plug-in is installed, whether or not tracing is active.
            if(IsFPlugInInstalled)
            {
                Plugin.MultiUserProjectClosed();
            }
        }

        /// <summary>
        /// Restore FIO changes notification after finish working with Multiuser project.
        /// </summary>
        public void MultiUserProjectOpened()
        {
            if(IsFPlugInInstalled)
            {
                Plugin.MultiUserProjectOpened();
            }
        }

        #endregion
    }
}
