using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Threading;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Automation.CommonServices.ProjectManagement;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.AutoLoad
{
    ///<summary>
    /// Preloads the system libraries in a background process.
    /// Since the .NET runtime load .NET assemblies only on demand,
    /// we perform a lot operations just to force the runtime
    /// to resolve assemblies asynchronously.
    ///</summary>
    internal sealed class SysLibAsyncPreloader
        : DlcBase
        , ICloseSysLibAsyncPreloader
    {
        public SysLibAsyncPreloader()
        {
        }

        /// <summary>
        /// Shared by every instance and by the static worker; guards the open/hold and close phases
        /// and the read of the opened flag.
        /// </summary>
        private static object m_Syn = new object();
        private AutoResetEvent m_TerminateThreadEvent;
        private AutoResetEvent m_ThreadFinalizationIsDoneEvent;
        private IThread m_SysLibThread;
        private bool m_SysLibOpened;

        protected override void Attach()
        {
            string[] projectPaths = PLCLibraryUtilities.GetSystemLibraryProjectsPath();
            if (0 == projectPaths.Length)
            {
                // system library not installed
                return;
            }

            if (!ShouldOpenSysLibInBackground())
            {
                // running in UI thread any work here is useless
                return;
            }

            // add these checks to avoid loading those assemblys. for non desktops 
            // these are not there and will even fail to load in the constructor.
            // the aim is definitly not start opening the syslib during headless compilation
            // on demand
            // the loading of the assemblys each takes ~ 100 ms
            foreach (var projpath in projectPaths)
            {
                // Any missing or not yet compiled library path cancels the whole preload, so no
                // thread is created and CloseSysLib later finds nothing to stop.
                if (!IsSysLibProjectAvailable(projpath))
                {
                    return;
                }
            }

            // Both events are created before the thread so the worker delegate never captures
            // null; they stay null when Attach returns early.
            m_TerminateThreadEvent = new AutoResetEvent(false);
            m_ThreadFinalizationIsDoneEvent = new AutoResetEvent(false);

            ThreadConfiguration threadConfig = new ThreadConfiguration
            {
                Name = "SysLibAsyncPreloader",
                WorkingContextScope = "Application",
                Run = (wc) => OpenAndHoldLib(wc, m_TerminateThreadEvent, m_ThreadFinalizationIsDoneEvent, projectPaths, ref m_SysLibOpened)
            };

            var threadFactory = Automation.Basics.Threading.ThreadFactory.Create();
            m_SysLibThread = threadFactory.Create(threadConfig);
            // Unsubscribed again in OnWorkingContextClosing, so a second closing event does not
            // run the shutdown twice.
            WorkingContext.WorkingContextClosingEvent += OnWorkingContextClosing;
        }

        private static bool ShouldOpenSysLibInBackground()
        {
            // Run in background mode? If so, we can skip it as this process is done.
            if (Automation.CommonServices.ApplicationLifeCycle.BackgroundDetection.Instance.IsApplicationRunnningAsBackgroundProcess)
            {
                return false;
            }

            if (PlcLibraryGeneration.IsRunning)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A library counts as usable only if its folder exists and holds at least one
        /// "Combining.*" file; an empty folder returns false.
        /// </summary>
        internal static bool IsSysLibProjectAvailable(string projpath)
        {
            var di = new DirectoryInfo(projpath);

            // check if syslib exists
            if (!di.Exists)
            {
                return false;
            }

            // check if it is initially compiled (maybe compilation was interrupted)
            if (!di.EnumerateFiles("Combining.*").Any())
            {
                return false;
            }

            return true;
        }

        private void OnWorkingContextClosing(object sender, EventArgs e)
        {
            // it is said that "closing" events are usually not called when the 
            // domain was terminated, so the application ends, but we keep this
            // event handler for the sake of clean behaviour.

            WorkingContext.WorkingContextClosingEvent -= OnWorkingContextClosing;
            // Callable directly too through ICloseSysLibAsyncPreloader; a second call finds the
            // events and thread already null and does nothing.
            CloseSysLib();
        }

        public void CloseSysLib()
        {
            // The flag is only read under the lock; the signalling and waiting below run outside
            // it, because the worker needs the same lock to close the libraries.
            bool sysLibOpened = false;
            lock (m_Syn)
            {
                if (m_SysLibOpened && m_TerminateThreadEvent != null && m_SysLibThread != null && m_ThreadFinalizationIsDoneEvent != null)
                {
                    sysLibOpened = true;
                }
            }

            if (sysLibOpened)
            {
                // Wakes the worker from its endless wait so it closes the libraries before the
                // thread is stopped.
                m_TerminateThreadEvent.Set();
                m_TerminateThreadEvent = null;

                // wait until the thread is done unloading dependencies since this is necessary before for closing down the application
                m_ThreadFinalizationIsDoneEvent.WaitOne(new TimeSpan(0, 10, 0)); // shouldnt take longer
                m_ThreadFinalizationIsDoneEvent = null;
            }

            // Runs even when nothing was opened, e.g. after an early return in the worker, so the
            // thread is always stopped once.
            if (m_SysLibThread != null)
            {
                try
                {
                    // A timeout while stopping is swallowed; the reference is dropped either way.
                    m_SysLibThread.Stop();
                }
                catch (TimeoutException)
                {
                }
                finally
                {
                    m_SysLibThread = null;
                }
            }
        }

        public bool SysLibOpened
        {
            get
            {
                // method only relevant from within plc lang - acc to cblock so we can use a member here
                // because the BoInfrastructureWorker must not depend on the dlc's since they are attached in desktops 
                // only
                return m_SysLibOpened;
            }
        }

        // MUST be called outside the UI Thread!!!
        // so not in dlcAttach but lazy as it could be done later
        private static void OpenAndHoldLib(IWorkingContext workingContext, AutoResetEvent terminateEvent, AutoResetEvent threadFinalizationIsDoneEvent, string[] projpaths, ref bool sysLibOpened)
        {
            // all these are relativly expensive. the objects later cached in thread's workingContext
            // by making the supposed sharing, will later on return MTA shared versions that are not needing
            // any marshalling afterwards
            ICommandProcessor commandProcessor;
            // Filled in opening order so only the projects that actually opened get closed later.
            IList<ICorePersistence> persistences = new List<ICorePersistence>();
            // Opening runs under the shared lock so CloseSysLib cannot see a half-done state.
            lock (m_Syn)
            {
                commandProcessor = (ICommandProcessor)workingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor", true);

                try
                {
                    // open the projects
                    foreach (var projpath in projpaths)
                    {
                        ICorePersistence persistence = OpenLib(commandProcessor, projpath, workingContext);
                        if (persistence == null || !persistence.IsOpen)
                        {
                            // Stops at the first project that fails to open and leaves the flag
                            // false; projects already opened stay open, because the thread returns
                            // without reaching the close step.
                            return;
                        }

                        persistences.Add(persistence);
                    }

                    // preload system library
                    var systemLibraryPreloader = workingContext.DlcResolver.Get<ISystemLibraryPreloader>();
                    systemLibraryPreloader.Preload();
                }
                catch (InvalidOperationException)
                {
                    // we are not allowed to crash here anyway
                    return;
                }

                sysLibOpened = true;
            }

            // now just stay here until the application will disable it
            terminateEvent.WaitOne();

            // do some canceling: unload assemblies, close the project
            lock (m_Syn)
            {
                try
                {
                    CloseLib(commandProcessor, persistences);
                    // note that we should'nt rethrow errors as host will abort the 
                    // application. high chances that as during b.terminated this api calls are not allowed - 
                    // operational state switching 
                    // its totally ok to leave the lib open during termination as the host is not really saving anything - only
                    // modified lang syslib would be saved
                }
                catch (InvalidOperationException)
                {
                }
                // Reset even if closing threw, so SysLibOpened never reports a closed library as
                // open.
                sysLibOpened = false;
            }

            // now tell the thread terminator that we are done
            threadFinalizationIsDoneEvent.Set();
        }

        private static ICorePersistence OpenLib(ICommandProcessor commandProcessor, string projpath, IWorkingContext workingContext)
        {
            ICommand command = commandProcessor.CreateCommand("Common.OpenProject");

            command.Arguments = new NameObjectCollection()
            {
                { "Path", projpath },
                { "Flags", OpenFlags.DoNotCheckHash }, // if using OpenMode.ReadOnly, no checkhash is needed
                { "Library", true },
                { "Silent", true } // dont show any UI
            };

            // Execute the command in the context of the current execution thread
            command.WorkingContext = workingContext;

            // Execute the command
            command = commandProcessor.Execute(command);

            // Any code other than Success becomes an exception carrying the code, the path, the
            // inner exception and any products reported as mandatory, one per line.
            if (command.CommandResult.ReturnCode != CommandReturnCodes.Success)
            {
                var message = new StringBuilder();
                message.Append("Error '" + command.CommandResult.ReturnCode.ToString() + "' while opening Lib: " + projpath);

                if (command.CommandResult.Exception != null)
                {
                    message.Append("\r\n cmdOpen.CommandResult.Exception:\r\n" + command.CommandResult.Exception?.ToString());
                }

                var additionalInfoProvider = command.CommandResult.ReturnValue.GetService<IMissingProductsInfoProvider>();
                var externalReq = additionalInfoProvider?.GetMandatoryProducts();
                if (externalReq != null && externalReq.Count > 0)
                {
                    message.Append(", additional information:'\r\n");
                    foreach (var req in externalReq)
                    {
                        // Null entries in the product list are skipped.
                        if (req is { })
                        {
                            message.Append("Id: " + req.Id + " DisplayName: " + req.DisplayName + " DisplayVersion: " + req.DisplayVersion + "\r\n");
                        }
                    }
                    message.Append("'\r\n");
                }

                throw new InvalidOperationException(message.ToString());
            }

            var plcCorePersistence = (ITiaProject)command.CommandResult.ReturnValue;

            if (plcCorePersistence == null)
            {
                throw new InvalidOperationException("Error getting ITiaProject from CommandResult.ReturnValue!");
            }

            // get plc core persistence object
            var project = (ICorePersistence)plcCorePersistence.WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CorePersistence", true);

            return project;
        }

        private static void CloseLib(ICommandProcessor commandProcessor, IList<ICorePersistence> persistences)
        {
            foreach (var persistence in persistences)
            {
                ICommand command = commandProcessor.CreateCommand("Common.CloseProject");

                // Each project is closed in the working context it was opened in.
                command.WorkingContext = ((IDlc)persistence).WorkingContext;

                command.Arguments = new NameObjectCollection()
                {
                    { "close", true },
                    { "Library", true },
                    { "Silent", true } // dont show any UI
                };

                command.ContextObject = persistence;

                commandProcessor.Execute(command);
            }
        }
    }
}
