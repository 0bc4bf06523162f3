/*
 * Starts three background tasks once, to preload object-frame meta, DLC meta and standard
 * components, and lets callers block until that work is done. Start keeps the object-frame meta
 * task in its own field, apart from the other two. WaitUntilStartupPrepared waits for the pair
 * first, then optionally for the meta task, and clears each reference after a successful wait so
 * later calls return at once. If it runs before Start, both fields are null and it returns
 * immediately.
 */
#pragma warning disable 3001,3002,3003,3008,3009
using System;
using System.Diagnostics;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Toolbox
{
    public static class StartupOptimizationCoordinator
    {
        public static void Start(Action additionalOperations = null)
        {
            // Calls after the first start nothing new, so any additionalOperations passed to them
            // are never run. The flag is set only after all three tasks exist.
            if (s_Initialized)
            {
                return;
            }

            // Kept apart so that a caller passing waitForOFMetaPreload false can wait for the
            // other tasks while this one keeps running.
            s_OFMetaPreloadTask = PreloadObjectFrameMeta();
            s_StartupTasks = new[]
                             {
                                 PreloadDlcManagerMeta(),
                                 PreloadStandardComponents(additionalOperations),
                             };

            s_Initialized = true;
        }

        public static void WaitUntilStartupPrepared(bool waitForOFMetaPreload = true)
        {
            // If a task faulted, WaitAll throws an AggregateException before the field is cleared,
            // so every later call waits and throws again.
            if (s_StartupTasks != null)
            {
                System.Threading.Tasks.Task.WaitAll(s_StartupTasks);
                s_StartupTasks = null;
            }

            // With false, the meta task stays stored and running, so a later call with true still
            // waits for it.
            if (waitForOFMetaPreload)
            {
                s_OFMetaPreloadTask?.Wait();
                s_OFMetaPreloadTask = null;
            }
        }

        private static System.Threading.Tasks.Task PreloadStandardComponents(Action additionalOperations)
        {
            return System.Threading.Tasks.Task.Run(
                                                   () =>
                                                   {
                                                       Trace.WriteLine(
                                                                       $"## Preload standard components in background thread {System.Threading.Thread.CurrentThread.ManagedThreadId}...");

                                                       // Force loading WorkingContext and initialization of PE trace which take > 1sec
                                                       Trace.WriteLine("## Preload WorkingContext / PE Trace ...");
                                                       // Reading this static field forces WorkingContext's
                                                       // type initialization on the background thread, and
                                                       // the value is discarded. If the field does not
                                                       // exist, GetField returns null and GetValue throws,
                                                       // which faults the task and surfaces at the next
                                                       // WaitAll.
                                                       var forceLoadingOnBackgroundThreadField = typeof(WorkingContext).GetField(
                                                        "s_LockObject",
                                                        BindingFlags.Static | BindingFlags.NonPublic);
                                                       forceLoadingOnBackgroundThreadField.GetValue(null);

                                                       // Caller-supplied work runs on the same background
                                                       // thread, after WorkingContext has been loaded.
                                                       additionalOperations?.Invoke();

                                                       Trace.WriteLine("## Preload components done");
                                                   });
        }

        private static System.Threading.Tasks.Task PreloadDlcManagerMeta()
        {
            return System.Threading.Tasks.Task.Run(
                                                   () =>
                                                   {
                                                       Trace.WriteLine("## Sleep 200 ms before preload DLC meta to give OF meta the priority");
                                                       System.Threading.Thread.Sleep(200);

                                                       Trace.WriteLine(
                                                                       $"## Preload DLC meta in background thread {System.Threading.Thread.CurrentThread.ManagedThreadId}...");
                                                       Assembly baseAssembly = typeof(WorkingContext).Assembly;

                                                       // The repository type is reached by name through
                                                       // reflection and its static Singleton is read. An
                                                       // unknown type name makes GetType return null, so
                                                       // the chained call throws inside the task.
                                                       object dlcMetaInfoRepository = baseAssembly
                                                                                     .GetType(
                                                                                              "Siemens.Automation.Basics.DlcMetaInfoRepository")
                                                                                     .GetProperty("Singleton",
                                                                                                  BindingFlags.Static | BindingFlags.Public)
                                                                                     .GetValue(null);

                                                       // Only the first declared constructor is used, and
                                                       // it is called with an empty argument array, so it
                                                       // must take no parameters.
                                                       object dlcMetaInfoXmlReader = baseAssembly
                                                                                    .GetType(
                                                                                             "Siemens.Automation.Basics.DlcMetaInfoXmlReader")
                                                                                    .GetConstructors()[0]
                                                                                    .Invoke(new object[0]);

                                                       // The static reader is called with the repository,
                                                       // the reader and the string "DlcManager" as its
                                                       // three arguments, which loads the DLC meta before
                                                       // the first project command needs it.
                                                       baseAssembly.GetType("Siemens.Automation.Basics.DlcManagerFactory")
                                                                   .GetMethod("ReadDlcMetaInfosFromAllXmlFiles",
                                                                              BindingFlags.Static | BindingFlags.Public)
                                                                   .Invoke(null,
                                                                           new[] { dlcMetaInfoRepository, dlcMetaInfoXmlReader, "DlcManager" });

                                                       Trace.WriteLine("## Preload DLC meta finished");
                                                   });
        }

        private static System.Threading.Tasks.Task PreloadObjectFrameMeta()
        {
            return System.Threading.Tasks.Task.Run(
                                                   () =>
                                                   {
                                                       Trace.WriteLine(
                                                                       $"## Preload OF meta in background thread {System.Threading.Thread.CurrentThread.ManagedThreadId}...");

                                                       Assembly objectFrameAssembly = typeof(ICoreFrame).Assembly;
                                                       // Reading the static InstalledMeta property of this
                                                       // type triggers the meta load, and the returned
                                                       // value is ignored.
                                                       Type coreFrameType = objectFrameAssembly.GetType(
                                                        "Siemens.Automation.ObjectFrame.Private.CoreFrame");
                                                       coreFrameType.GetProperty("InstalledMeta", BindingFlags.Static | BindingFlags.Public)
                                                                    .GetValue(null);

                                                       Trace.WriteLine("## Preload OF meta finished");
                                                   });
        }

        /// <summary>
        /// Guards Start against running more than once. It is never reset.
        /// </summary>
        private static bool s_Initialized;
        /// <summary>
        /// Holds the DLC meta and component tasks, and is set to null after
        /// WaitUntilStartupPrepared has waited for them successfully.
        /// </summary>
        private static System.Threading.Tasks.Task[] s_StartupTasks;

        // Preload OF meta task needs are waited separately because it is part of the first PLC program compile task using the meta repository:
        // This delays FB compiling only to optimization in the end of the Build window
        private static System.Threading.Tasks.Task s_OFMetaPreloadTask;
    }
}
