#pragma warning disable 3001,3002,3003,3008,3009
#define TRACE

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ProjectManagement;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.DomainObject.SystemConstantFromPlc;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using IPackageInfo = Siemens.Automation.ObjectFrame.IPackageInfo;
using Action = System.Action;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Toolbox
{
    /// <summary>
    /// Helpers that build new projects by copying a cached template folder, and open, close and
    /// delete them. Template creation is serialized across processes by a global mutex, and locked
    /// file operations are retried.
    /// </summary>
    public static class ProjectExtensions
    {
        /// <summary>
        /// Tries to open a project. If this fails create a new project using CreateStandardStep7Project and reopen it.
        /// </summary>
        public static Tuple<IWorkingContext, ICoreContext> CreateStandardStep7Project(
            IWorkingContext workingContext,
            string fullProjectPath,
            OpenFlags flags = OpenFlags.SilentOpen,
            bool library = false,
            bool secondary = false,
            bool createTemplateProjectOnlyDoNotCopyToFullProjectPath = false)
        {
            // Opens a copy of the template at fullProjectPath. The template is created first if it
            // is missing, and recreated once if the copy cannot be opened. Returns null only when
            // createTemplateProjectOnlyDoNotCopyToFullProjectPath is set.
            Trace.WriteLine("| Begin - CreateStandardStep7Project");

            string standardProjectName = Path.Combine(
                PlatformEnvironment.RootDirectory,
                library ? @"Lib\StandardStep7LibProject" : @"Lib\StandardStep7Project");

            // A template counts as present only if its folder holds at least one project file. An
            // empty or half-created folder causes creation.
            bool createTemplateProject = !ExistsProject(standardProjectName, library);

            bool didCreateTemplateProjectInThisCall = false;


            // At most two passes. The first uses the existing template and tolerates a failed
            // open. The second forces recreation and opens with throwOnError true, so it either
            // returns or throws.
            for (int iteration = 0; iteration < 2; iteration++)
            {
                string currentStandardProjectName = standardProjectName;

                if (createTemplateProject)
                {
                    // The returned path can differ from standardProjectName. When the mutex times
                    // out, a private GUID-named template is built, and that copy must be used
                    // here.
                    currentStandardProjectName = CreateTemplateProject(workingContext, standardProjectName, flags, library, secondary, didCreateTemplateProjectInThisCall);
                }

                if (createTemplateProjectOnlyDoNotCopyToFullProjectPath)
                {
                    if (currentStandardProjectName != standardProjectName)
                    {
                        DoFileOperationWithRetries(10, () => DeleteProject(currentStandardProjectName));
                    }
                    Trace.WriteLine($"| Done - {nameof(createTemplateProjectOnlyDoNotCopyToFullProjectPath)} = {createTemplateProjectOnlyDoNotCopyToFullProjectPath} - {nameof(CreateStandardStep7Project)}");
                    return null;
                }

                Trace.WriteLine("| copy Step7 template project: " + fullProjectPath);

                // Deleting and copying form one retried unit. Any partial copy from a failed
                // attempt is removed before the next attempt, because FileInfo.CopyTo does not
                // overwrite.
                DoFileOperationWithRetries(10,
                    () =>
                    {
                        DeleteProject(fullProjectPath);
                        try
                        {
                            CopyProject(currentStandardProjectName, fullProjectPath);
                        }
                        catch (IOException ioException)
                        {
                            // An IOException here may mean another process is rewriting the
                            // template. Waiting on the same mutex blocks until that process has
                            // finished.
                            Trace.WriteLine($"Caught exception during copy of template project. Let's assume because it is regenerated by 'some other CreateSysLib process'. - {nameof(CreateStandardStep7Project)}{Environment.NewLine}{ioException}");

                            // try to copy again after waiting a bit
                            using (EnforceSingleAccessOverAllProcesses(s_TemplateProjectRetrievalMutexName, s_TimeOutTemplateProjectRetrieval + 300000,
                                                                       out _))
                            {
                                CopyProject(currentStandardProjectName, fullProjectPath);
                            }
                        }
                    });

                if (currentStandardProjectName != standardProjectName)
                {
                    DoFileOperationWithRetries(10, () => DeleteProject(currentStandardProjectName));
                }

                Trace.WriteLine("| open project: " + fullProjectPath);
                // throwOnError is tied to createTemplateProject. With a template that already
                // existed, a failed open returns null and triggers recreation instead of throwing.
                Tuple<IWorkingContext, ICoreContext> rv = OpenProject(workingContext, fullProjectPath, flags, library, secondary, throwOnError: createTemplateProject);
                if (rv != null)
                {
                    Trace.WriteLine("| Done - CreateStandardStep7Project");
                    return rv;
                }

                Trace.WriteLine("| re-create Step7 template project: " + standardProjectName);
                // The next pass passes forceRecreate = true, so the template is rebuilt even
                // though its folder exists.
                createTemplateProject = true; // try to delete and create the template project the next time (from the next loop iteration).
                didCreateTemplateProjectInThisCall = true;
            }

            throw new InvalidOperationException("Should never come here, because createTemplateProject=true => throwOnError=true");
        }

        /// <param name="throwOnError">If true an exception will be thrown if something unexpected happens</param>
        public static Tuple<IWorkingContext, ICoreContext> OpenProject(
            IWorkingContext workingContext,
            string fullProjectPath,
            OpenFlags flags = OpenFlags.SilentOpen,
            bool library = false,
            bool secondary = false,
            bool throwOnError = true)
        {
            // Runs Common.OpenProject synchronously. Returns null instead of throwing when
            // throwOnError is false and the command, the project state or the core context fails.
            if (workingContext is null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            if (fullProjectPath is null)
            {
                throw new ArgumentNullException(nameof(fullProjectPath));
            }

            // IxsaLor OpenProject.Open command needs to be called asynchronously in the background (in MarshaledCommandMarshaling MarshaledCommand.GetMarshaledCommand)
            // Inside that thread it configures AdditionalCoreServices for library or project write access and resource manager.
            // This means that GlobalLibrary.Project.Create call inside StandardLibrary2.CreateLibrary must be made synchronous
            ICommandProcessor cmdProc = workingContext.GetCommonService<ICommandProcessor>();
            ICommand cmd = cmdProc.CreateCommand("Common.OpenProject");
            cmd.WorkingContext = workingContext;
            cmd.Arguments = new NameObjectCollection
                            {
                                { "Path", fullProjectPath }, { "Flags", flags }, { "Silent", true },
                                { "UpgradeDecision", UpgradeDecision.Accept },
                                { "Library", library },
                                { "Secondary", secondary }
                            };
            // Prevent deadlock when invoked from dialog. Deadlock when OpenProject is invoked from dialog.
            // TiaProjectStorageManager.Project setter (class ProjectManager.ProjectManagerTiaProject) is blocked by ProjectStorageManager.OpenProject[...]
            // while processing the MarshaledCommand.
            // This might happen because the ProjectStorageManager.[de]Serialize[...] may be blocked creating XML schema readers/writers.
            StartupOptimizationCoordinator.WaitUntilStartupPrepared(waitForOFMetaPreload: true);
            // The startup preload tasks must have finished before this call. Any exception from
            // those tasks surfaces here from Task.Wait.
            cmd = cmdProc.Execute(cmd, CommandProcessingStrategy.Synchronous);

            ITiaProject project = ExecuteCommand(fullProjectPath, cmd, throwOnError);
            ICoreContext standardProject = GetCoreContext(project, library, throwOnError);
            if (standardProject is null)
            {
                return null;
            }

            // Cultures are adjusted only when the SetDefaultCultures flag is set.
            SetDefaultCultures(standardProject, flags);
            return Misc.MakeTuple(project.WorkingContext, standardProject);
        }

        /// <summary>
        /// Does nothing if the folder does not exist.
        /// </summary>
        public static void DeleteProject(string fullProjectPath)
        {
            if (fullProjectPath is null)
            {
                throw new ArgumentNullException(nameof(fullProjectPath));
            }
            Trace.WriteLine("| Begin - DeleteProject");
            if (Directory.Exists(fullProjectPath + "$"))
            {
                Directory.Delete(fullProjectPath + "$", true);
            }
            if (Directory.Exists(fullProjectPath))
            {
                Trace.WriteLine("| Deleting project = " + fullProjectPath + " - DeleteProject");
                // Renaming first makes the original path vanish at once, so no other process sees
                // a half-deleted project. A leftover "<path>$" folder was removed above.
                var tempFullProjectPath = fullProjectPath + "$";
                // 1. Move the project folder and ...
                Directory.Move(fullProjectPath, tempFullProjectPath);
                // 2. ... delete it
                Directory.Delete(tempFullProjectPath, true);

                // Waits at most 10 × 100 ms = 1 s for the original path to disappear. It continues
                // even if the path still exists.
                for (var i = 0; i < 10 && Directory.Exists(fullProjectPath); ++i)
                {
                    Trace.WriteLine("| Sleep - DeleteProject");
                    Thread.Sleep(100);
                }
            }
            Trace.WriteLine("| Done - DeleteProject");
        }

        /// <summary>
        /// Recursive copy into destination. The destination folder is created if needed and may
        /// already hold other content. A file that already exists there makes CopyTo throw.
        /// </summary>
        public static void CopyProject(string source, string destination)
        {
            if (source is null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (destination is null)
            {
                throw new ArgumentNullException(nameof(destination));
            }

            if (!Directory.Exists(destination))
            {
                Directory.CreateDirectory(destination);
            }

            var diSource = new DirectoryInfo(source);

            foreach (var fi in diSource.EnumerateFiles())
            {
                var newFileName = fi.Name;
                // Project files are renamed after the destination folder, because the project name
                // defaults to the folder name. For example, "StandardStep7Project.ap17" copied to
                // "C:\X\MyProj" becomes "MyProj.ap17". Contains matches anywhere in the name, not
                // only the extension.
                if (newFileName.Contains(".ap") || newFileName.Contains(".al"))
                {
                    newFileName = Path.GetFileName(destination) + Path.GetExtension(newFileName);
                }
                fi.CopyTo(Path.Combine(destination, newFileName));
            }

            foreach (var diSourceSubDir in diSource.EnumerateDirectories())
            {
                // Subfolders keep their names. Only files are renamed, and only at every level
                // where the name test matches.
                CopyProject(Path.Combine(source, diSourceSubDir.Name),
                    Path.Combine(destination, diSourceSubDir.Name));
            }
        }

        public static void CloseProject(IWorkingContext workingContext, ICoreContext coreContext)
        {
            if (workingContext is null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            if (coreContext is null)
            {
                throw new ArgumentNullException(nameof(coreContext));
            }


            Trace.WriteLine("| Begin - CloseProject");
            ICommandProcessor cmdProc = workingContext.GetCommonService<ICommandProcessor>();
            ICommand cmd = cmdProc.CreateCommand("Common.CloseProject");
            cmd.WorkingContext = workingContext;
            cmd.Arguments = new NameObjectCollection
                            {
                                { "close", true },
                            };
            // The command targets the project through its persistence object. Execute uses the
            // processor's default strategy, not the explicit Synchronous one.
            cmd.ContextObject = coreContext.Persistence;

            cmdProc.Execute(cmd);
            Trace.WriteLine("| Done - CloseProject");
        }


        /// <summary>
        /// Initial meta packages for a new template. Changing this list changes the meta level of
        /// every project copied from the template, so existing templates would have to be
        /// recreated.
        /// </summary>
        public static string[] GetStandardStep7MetaPackages() =>
            new[]
            {
                "Siemens.Automation.CommonModel.Printing",
                "Siemens.Automation.CommonModel.ReleaseManagement",
                "Siemens.Automation.CommonServices.Library.MasterCopies",
                "Siemens.Automation.CommonServices.Library.SystemTypes",
                "Siemens.Automation.CommonServices.Library.UserTypes",
                "Siemens.Automation.CommonServices.Library.V12SP1",
                "Siemens.Automation.DomainModel",
                "Siemens.Automation.DomainModel.Online",
                "Siemens.Automation.DomainModel.TextLists",
                "Siemens.Automation.ObjectFrame.Core",
                "Siemens.Simatic.AlarmServices.Model.LangConnector.TextLists.V14",
                "Siemens.Simatic.AlarmServices.Model.LangConnector.V14",
                "Siemens.Simatic.AlarmServices.ObjectFrame",
                "Siemens.Simatic.AlarmServices.ObjectFrame.S71500S71200.V12",
                "Siemens.Simatic.AlarmServices.ObjectFrame.S7300S7400",
                "Siemens.Simatic.AlarmServices.ObjectFrame.S7400",
                "Siemens.Simatic.AlarmServices.ObjectFrame.S7500S71200",
                "Siemens.Simatic.HwConfiguration.Model",
                "Siemens.Simatic.HwConfiguration.Online.Model",
                "Siemens.Simatic.HwConfiguration.Security.Model",
                "Siemens.Simatic.Lang",
                "Siemens.Simatic.Lang.FingerprintContainers",
                "Siemens.Simatic.Lang.Idents",
                "Siemens.Simatic.Lang.Libraries",
                "Siemens.Simatic.Lang.ProDiag",
                "Siemens.Simatic.Lang.SiVArcSupport",
                "Siemens.Simatic.Rse.Model",
                "Siemens.Simatic.Safety",
                "Siemens.Simatic.SystemDiagnosis.Model",
                "Siemens.TechTrace.Device.Plc.Model.V14",
                "Siemens.TechTrace.Editor.Model"
            };

        /// <summary>
        /// Returns the package names loaded into the project meta. The persistence must also
        /// implement ICorePersistenceDiagnostics, or the cast throws.
        /// </summary>
        public static List<string> RetrievePackages(ICorePersistence persistence)
        {
            if (persistence is null)
            {
                throw new ArgumentNullException(nameof(persistence));
            }

            var rv = new List<string>(32);
            foreach (IPackageInfo packageInfo in ((ICorePersistenceDiagnostics)persistence).ProjectMeta.Packages)
            {
                rv.Add(packageInfo.Name);
            }
            return rv;
        }

        /// <summary>Creates a new project which can be used as template to always create 'real' projects with the standard  configuration.
        /// It is not initially created to have all applications creating a new project always on the same meta level.</summary>
        private static string CreateTemplateProject(
            IWorkingContext workingContext,
            string standardProjectName,
            OpenFlags flags,
            bool library,
            bool secondary,
            bool forceRecreate = false)
        {
            // template project creation is to be avoided because this is time consuming (standard Step7 project contains OB 1, an empty function and 2 empty functions blocks).
            // Moreover the creation is rather fragile because it depends on many parameters:
            // Meta, flags, privilege info (elevated account), CPU load, access of host (up to 3 seconds), contents

            Trace.WriteLine($"| Enter - {nameof(CreateTemplateProject)} - {DateTime.UtcNow}");

            // The mutex is held for the whole existence check and build. The returned disposable
            // must be disposed on this same thread, because a Mutex can only be released by the
            // thread that owns it.
            using (EnforceSingleAccessOverAllProcesses(s_TemplateProjectRetrievalMutexName, s_TimeOutTemplateProjectRetrieval, out bool mutexAccuired))
            {
                if (!mutexAccuired)
                {
                    // Running in another AI process. Do not use the common template project, but one (with the same content) which can be modified (overwritten) by this process:
                    // - The other process might instantly overwrite this project during copy as this process will be unable to replace the contents in this case.
                    // - Also the OPC UA CoreObject creation fails, because it requires the Visualisation meta data but IxsaLor on TestAPP is able to share only 1 meta data instance per DAC process (store and retrieve error)...
                    standardProjectName = Path.Combine(Path.GetDirectoryName(standardProjectName), Guid.NewGuid().ToString("D"));
                }

                // This needs to be checked again, because another process might just have released the critical section, ...
                if (forceRecreate || !ExistsProject(standardProjectName, library))
                {
                    // ... we are going to wait until they are in place.
                    Trace.WriteLine($"| create Step7 template project: {standardProjectName} - {DateTime.UtcNow}");

                    // Do NOT create a new project folder under the final location (standardProjectName).
                    // This would likely cause confusion, because other processes might expect that an existing folder (even if only an empty one as in this case) is a fully created project (which is not the case).
                    // Instead, use a tempFolder. Surprisingly other processes do not care if the created project is moved (no copy, but rename!).
                    var tempFolder = standardProjectName + "_tmp";
                    // Only the temp folder is cleaned up without retries. Deleting the final
                    // folder goes through retries because other processes may still hold files in
                    // it.
                    DeleteProject(tempFolder); // Cleanup a potential former tempFolder
                    DoFileOperationWithRetries(10, () => DeleteProject(standardProjectName));

                    // The project is created, then closed before any rename, so no files remain
                    // open while they are moved.
                    Tuple<IWorkingContext, ICoreContext> tuple = CreateStandardStep7ProjectImpl(workingContext, tempFolder, flags, library, secondary);
                    CloseProject(tuple.Item1, tuple.Item2);

                    // TIA Project names's are the name of the folder by default. Once created, the project identity is the full path.
                    // The project name can later be changed (e.g. the displayed 'Name', [Core]Project.Name and [Core]Project.GetGlobalLibrary().Name)
                    // and the name ONLY with project name XML entry.
                    // Renaming the file will take no effect, the internal name entry will be preferred (e.g. from XML) - even if it is an empty string!
                    string projectFileName = Directory.GetFiles(tempFolder, "*.a*")[0];
                    // Renames the project file to the final folder name. For example,
                    // "..._tmp\X_tmp.ap17" becomes "..._tmp\X.ap17". Indexing [0] throws if
                    // creation left no "*.a*" file.
                    string finalName = Path.GetFileName(standardProjectName) + Path.GetExtension(projectFileName);
                    finalName = Path.Combine(Path.GetDirectoryName(projectFileName), finalName);
                    DoFileOperationWithRetries(10, () => File.Move(projectFileName, finalName));

                    // The folder appears at its final path only when it is complete. ExistsProject
                    // in other processes therefore never sees a partial template.
                    Directory.Move(tempFolder, standardProjectName);
                }
            }

            Trace.WriteLine($"| Done - {nameof(CreateTemplateProject)} - {DateTime.UtcNow}");
            return standardProjectName;
        }

        /// <summary>
        /// Runs operation up to retries times in total. Only IOExceptions with this HResult or this
        /// message text are retried, and any other exception propagates at once. With retries = 10
        /// the waits are 250, 500, 500, 1000, 1000, 1000, 5000, 5000 and 10000 ms, about 24 s in
        /// all. waitTimes[0] is never used because i starts at 1.
        /// </summary>
        internal static void DoFileOperationWithRetries(int retries, Action operation)
        {
            if (operation is null)
            {
                throw new ArgumentNullException(nameof(operation));
            }

            if (retries < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(retries));
            }

            Trace.WriteLine("| Begin - DoFileOperationWithRetries");

            int[] waitTimes = { 0, 250, 500, 500, 1000, 1000, 1000, 5000, 5000, 10000 };

            for (var i = 1; ; ++i)
            {
                try
                {
                    operation();
                    Trace.WriteLine("| Done - DoFileOperationWithRetries");
                    break; // success
                }
                catch (IOException x)
                {
                    // Checked before the kind of error, so after the final attempt any IOException
                    // is rethrown.
                    if (--retries <= 0)
                    {
                        throw;
                    }

                    if ((x.HResult != unchecked((int)0x80070020)) && !x.Message.StartsWith("The process cannot access the file"))
                    {
                        throw;
                    }

                    // Counts beyond the table reuse its last entry of 10000 ms.
                    int waitTime = i < waitTimes.Length ? waitTimes[i] : waitTimes[waitTimes.Length - 1];

                    Trace.WriteLine($"({i}) Could not copy files: {x.Message}");
                    Trace.WriteLine($"({i}) Try again after : {waitTime * 0.001} sec.");

                    Trace.WriteLine($"| Wait ({waitTime} ms) - {nameof(DoFileOperationWithRetries)}");

                    Thread.Sleep(waitTime);
                }
            }
        }

        /// <summary>
        /// Waits on a named, machine-wide mutex. On timeout it returns a disposable that does
        /// nothing and sets mutexAccuired to false, so the caller must check the flag and not
        /// assume exclusive access.
        /// </summary>
        internal static IDisposable EnforceSingleAccessOverAllProcesses(string mutexName, int timeout, out bool mutexAccuired)
        {
            Trace.WriteLine($"| Enter - {nameof(EnforceSingleAccessOverAllProcesses)} - {DateTime.UtcNow}");

            // Everyone gets full control so that processes running under other accounts can also
            // open the "Global\" mutex.
            var allowEveryoneRule =
                new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                                    MutexRights.FullControl, AccessControlType.Allow);
            var mutexSecurity = new MutexSecurity();
            mutexSecurity.AddAccessRule(allowEveryoneRule);

            // http://msdn.microsoft.com/en-us/library/bwe34f1k.aspx
            var mutex = new Mutex(false, mutexName, out _, mutexSecurity);

            if (!mutex.WaitOne(timeout))
            {
                mutex.Dispose();
                mutexAccuired = false;

                Trace.WriteLine($"| Done - Mutex Timeout - {nameof(EnforceSingleAccessOverAllProcesses)} - {DateTime.UtcNow}");

                return OnDispose.DoNothing();
            }

            mutexAccuired = true;

            Trace.WriteLine($"| Done - Mutex Accuired - {nameof(EnforceSingleAccessOverAllProcesses)} - {DateTime.UtcNow}");

            return OnDispose.Invoke(() =>
                                    {
                                        Trace.WriteLine($"| Enter - Dispose - {nameof(EnforceSingleAccessOverAllProcesses)} - {DateTime.UtcNow}");

                                        mutex.ReleaseMutex();
                                        mutex.Dispose();

                                        Trace.WriteLine($"| Done - Dispose - {nameof(EnforceSingleAccessOverAllProcesses)} - {DateTime.UtcNow}");
                                    });
        }

        /// <summary>
        /// A folder with no project files matching the pattern (*.al* for a library, *.ap* for a
        /// project) counts as missing.
        /// </summary>
        private static bool ExistsProject(string standardProjectName, bool library)
        {
            Trace.WriteLine($"| Begin - {nameof(ExistsProject)}({standardProjectName}, {nameof(library)} = {library})");
            var dir = new DirectoryInfo(standardProjectName);
            var exists = dir.Exists && dir.GetFiles(library ? "*.al*" : "*.ap*").Length > 0;
            Trace.WriteLine($"| Done - exists = {exists} - {nameof(ExistsProject)}");
            return exists;
        }

        /// <summary>
        /// Creates a new project through Common.NewProject with the standard packages. Any failure
        /// throws, because throwOnError is left true.
        /// </summary>
        private static Tuple<IWorkingContext, ICoreContext> CreateStandardStep7ProjectImpl(
            IWorkingContext workingContext,
            string fullProjectPath,
            OpenFlags flags = OpenFlags.SilentOpen,
            bool library = false,
            bool secondary = false)
        {
            if (workingContext is null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            if (fullProjectPath is null)
            {
                throw new ArgumentNullException(nameof(fullProjectPath));
            }

            Trace.WriteLine("| Begin - CreateStandardStep7ProjectImpl");

            // IxsaLor OpenProject.Open command needs to be called asynchronously in the background (in MarshaledCommandMarshaling MarshaledCommand.GetMarshaledCommand)
            // Inside that thread it configures AdditionalCoreServices for library or project write access and resource manager.
            // This means that GlobalLibrary.Project.Create call inside StandardLibrary2.CreateLibrary must be made synchronous
            ICommandProcessor cmdProc = workingContext.GetCommonService<ICommandProcessor>();
            ICommand cmdNew = cmdProc.CreateCommand("Common.NewProject");
            cmdNew.WorkingContext = workingContext;
            cmdNew.Arguments = new NameObjectCollection
                               {
                                   { "Path", fullProjectPath },
                                   { "Silent", true },
                                   { "Flags", flags },
                                   { "InitialPackages", GetStandardStep7MetaPackages() }
                               };
            if (library)
            {
                cmdNew.Arguments.Add("Library", true);
            }

            if (secondary)
            {
                cmdNew.Arguments.Add("Secondary", true);
            }
            // Prevent deadlock when invoked from dialog. Deadlock when OpenProject is invoked from dialog.
            // TiaProjectStorageManager.Project setter (class ProjectManager.ProjectManagerTiaProject) is blocked by ProjectStorageManager.OpenProject[...]
            // while processing the MarshaledCommand.
            // This might happen because the ProjectStorageManager.[de]Serialize[...] may be blocked creating XML schema readers/writers.
            StartupOptimizationCoordinator.WaitUntilStartupPrepared(waitForOFMetaPreload: true);
            cmdNew = cmdProc.Execute(cmdNew, CommandProcessingStrategy.Synchronous);

            ITiaProject project = ExecuteCommand(fullProjectPath, cmdNew);
            ICoreContext coreContext = GetCoreContext(project, library);

            SetDefaultCultures(coreContext, flags);

            Trace.WriteLine("| Done - CreateStandardStep7ProjectImpl");

            return Misc.MakeTuple(project.WorkingContext, coreContext);
        }

        private static void SetDefaultCultures(ICoreContext coreContext, OpenFlags flags)
        {
            // Bit test on flags. An unset flag or a null DefaultLanguage leaves the cultures
            // untouched.
            if (((int)flags & (int)OpenFlags.SetDefaultCultures) != 0 && coreContext.DefaultLanguage != null)
            {
                ICultureManager cm = CommentUtilities.GetCultureManager(coreContext);

                if (!cm.IsUsedCulture(coreContext.DefaultLanguage))
                {
                    cm.AddUsedCulture(coreContext.DefaultLanguage);
                }

                // Mantis 0042654: DAC ST: Build: Timeproblem when building > 3 OB's when compare PLC-Program
                // Always add current Culture to the used cultures. Otherwise we got two cultures,
                // one is the forceActiveCulture and one the CurrentUICulture and we got multiple LanguageComments in the comment.
                if (!cm.IsUsedCulture(System.Globalization.CultureInfo.CurrentCulture))
                {
                    cm.AddUsedCulture(System.Globalization.CultureInfo.CurrentCulture);
                }
            }
        }

        /// <summary>
        /// Uses LibraryContext for a library and ProjectContext otherwise. A null result throws
        /// only when throwOnError is true.
        /// </summary>
        private static ICoreContext GetCoreContext(ITiaProject project, bool library, bool throwOnError = true)
        {
            if (project?.WorkingContext is null)
            {
                if (throwOnError)
                {
                    throw new InvalidOperationException("Error getting PersistenceWorkingContext from Project!");
                }

                return null;
            }
            var persistence = project.WorkingContext.TryLoadDlc<ICorePersistence>("Siemens.Automation.ObjectFrame.CorePersistence");
            ICoreContext coreContext = library ? persistence?.LibraryContext : persistence?.ProjectContext;
            if (coreContext is null && throwOnError)
            {
                throw new InvalidOperationException("Could not retrieve a CoreContext for project: " + project.DirectoryPath);
            }
            return coreContext;
        }

        /// <summary>
        /// Returns null when throwOnError is false and the command failed, no project came back, or
        /// the project is not Open.
        /// </summary>
        private static ITiaProject ExecuteCommand(string projectPathName, ICommand cmdNew, bool throwOnError = true)
        {
            CommandResult commandResult = cmdNew.CommandResult;
            if (commandResult.ReturnCode != CommandReturnCodes.Successful)
            {
                if (throwOnError)
                {
                    throw new InvalidOperationException($"Error while executing project command, returncode is: '{cmdNew.CommandResult.ReturnCode}'\r\n" +
                                                        $"cmdNew CommandID:{cmdNew.CommandID}\r\n",
                                                        cmdNew.CommandResult.Exception);
                }

                return null;
            }

            ITiaProject project = commandResult.ReturnValue as ITiaProject;
            if (project is null)
            {
                if (throwOnError)
                {
                    throw new InvalidOperationException("Error getting ITiaProject from CommandResult.ReturnValue!");
                }
            }
            else if (project.State != TiaProjectState.Open)
            {
                if (throwOnError)
                {
                    throw new InvalidOperationException(BuildExceptionMessage(projectPathName, commandResult), commandResult.Exception);
                }

                return null;
            }
            return project;
        }

        private static string BuildExceptionMessage(string projectPathName, CommandResult cmdResult)
        {
            string returnValueInfo = "<none>";
            if (cmdResult.ReturnValue != null)
            {
                returnValueInfo = CreateInfoStringFromLoadProjectReturnValue(cmdResult);
            }
            else if (cmdResult.Exception != null)
            {
                returnValueInfo = cmdResult.Exception.GetType() + ": " + cmdResult.Exception.Message;
            }

            return
                $"Error while opening project \"{projectPathName}\": {cmdResult.ReturnCode} (returnValueInfo: {returnValueInfo})";
        }

        /// <summary>
        /// Lists the mandatory products that are missing, when the return value offers that
        /// service, so the reason for a failed open is visible.
        /// </summary>
        private static string CreateInfoStringFromLoadProjectReturnValue(CommandResult commandResult)
        {
            string result = commandResult.ReturnValue.GetType().ToString();
            if ((commandResult.ReturnValue as IServiceProvider)?.GetService<IMissingProductsInfoProvider>() is IMissingProductsInfoProvider missingInfoProvider)
            {
                result += " - missingMandatoryProducts: ";
                foreach (IProductVersion pv in missingInfoProvider.GetMandatoryProducts())
                {
                    result += " - " + pv.DisplayName + ", " + pv.DisplayVersion;
                }
            }
            else
            {
                result += " - no missingMandatoryProducts info";
            }

            return result;
        }

        /// <summary>
        /// Switches the library root type to GlobalLibrary until the returned object is disposed.
        /// Disposal restores the original type and saves silently if the project is modified. If
        /// the type was already GlobalLibrary, disposal changes nothing and does not save.
        /// </summary>
        public static IDisposable TemporaryUseLibraryTypeGlobalLib(ICoreContext coreContext)
        {
            ICoreObject libraryDataObj = Siemens.Welrator.PlcLanguages.PLInternal.PLCLibraryUtilities.GetLibraryDataObject(coreContext.RootObjects);
            ICoreLibAttributes coreLibAttributes = (ICoreLibAttributes)libraryDataObj.GetAttributeSet(typeof(ICoreLibAttributes));

            CoreLibraryRootType origType = coreLibAttributes.LibraryType;

            if (coreLibAttributes.LibraryType != CoreLibraryRootType.GlobalLibrary)
            {
                coreLibAttributes.LibraryType = CoreLibraryRootType.GlobalLibrary;
            }

            return OnDispose.Invoke(
                                    () =>
                                    {
                                        if (coreLibAttributes.LibraryType != origType)
                                        {
                                            coreLibAttributes.LibraryType = origType;

                                            ITiaProject tia = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions.GetWorkingContext(libraryDataObj).DlcResolver.Get<ITiaProject>();
                                            if (tia.IsModified)
                                            {
                                                tia.Save(new SaveProjectParams { Silent = true });
                                            }
                                        }
                                    });
        }

        public static void ChangeProjectFileFromAlToAs(string folderPath)
        {
            var files = Directory.GetFiles(folderPath, "*.al*");
            foreach (var file in files)
            {
                // Only the extension is rewritten. For example, "P.al17" becomes "P.as17". Moving
                // a file onto an existing name throws.
                var extension = Path.GetExtension(file).Replace(".al", ".as");
                var newFileName = Path.ChangeExtension(file, extension);
                File.Move(file, newFileName);
            }
        }

        public static void ChangeProjectFileFromAsToAl(string folderPath)
        {
            var files = Directory.GetFiles(folderPath, "*.as*");
            foreach (var file in files)
            {
                var extension = Path.GetExtension(file).Replace(".as", ".al");
                var newFileName = Path.ChangeExtension(file, extension);
                File.Move(file, newFileName);
            }
        }

        private const string s_TemplateProjectRetrievalMutexName = "Global\\Step7Project-creation";
        /// <summary>
        /// 300000 ms is the 5-minute limit for both template creation and the retry wait in
        /// CreateStandardStep7Project.
        /// </summary>
        private const int s_TimeOutTemplateProjectRetrieval = 300000; // 5 min Wait until the other process, which currently may create the template project, has been done creating it.
    }
}
