using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Start;
using Start.Entries;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void SafetyEntryClassesAttachWithTheServicesTheyLoadByTheProgramsIdsAndTheApplicationsContext()
        {
            Host.Load();

            Assert.Equal(new[] { true, true, true, true, true },
                new[]
                {
                    "Siemens.Welrator.Safety.Compiler.Classic.FailsafeData", "Siemens.Welrator.Safety.Compiler.Classic.FailsafeBlockManager",
                    "Siemens.Welrator.Safety.Openness.Service.RuntimeGroupService", "Siemens.Welrator.Safety.Hwcn.BusinessLogic.Dlc.FailsafeNoDilService",
                    "Siemens.Welrator.Safety.Openness.FailsafeGlobalOpennessFacade",
                }.Select(name => Host.Entries.Keys.Any(t => t.FullName == name)));
        }

        [Fact]
        public void TheEntryClassesThatFailToAttachAreThoseLeftForTheirReasons()
        {
            // The start with no job, in a process of its own (the jobs the other tests run load DLCs that may fail too).
            var start = new System.Diagnostics.ProcessStartInfo("mono", "\"" + typeof(Host).Assembly.Location + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            string output;
            using (var process = System.Diagnostics.Process.Start(start))
            {
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
            }
            string[] failed = output.Split('\n').SkipWhile(line => !line.StartsWith("entry classes failed:", StringComparison.Ordinal)).Skip(1)
                .TakeWhile(line => line != "jobs:").Where(line => line.StartsWith("  ", StringComparison.Ordinal)).Select(line => line.Substring(2, line.IndexOf(": ", StringComparison.Ordinal) - 2)).ToArray();

            Assert.Equal(new[]
            {
                // The assemblies' signature check stays in force (the native loader behind it is not here), and the classes behind it.
                "Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AcfFactory",
                "Siemens.Welrator.Safety.Common.BlockGeneration.BlockGenerationService",
                "Siemens.Welrator.Safety.Core.SignatureService.FailsafeSignatureService",
                "Siemens.Welrator.Safety.Core.UserKnowHowProtection.UserKnowHowProtectionStorageService",
                "Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheckFailsafeImplementation",
                "Siemens.Welrator.Safety.Facade.FEngineFacadeDlc",
                "Siemens.Welrator.Safety.Online.SafetyModeService.SafetyModeServiceFactory",
                "Siemens.Welrator.Safety.Runtime.Library.FailsafeLibraryService",
                "Siemens.Welrator.Safety.Tia.FailsafeService",
                // The F-compiler's frame-make templates are not here.
                "Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.DslInstructionParser",
                // The maker's installation data is not here: the library content resources, the installed system library, the F-runtime's propagations.
                "Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService.LcsResourceManager",
                "Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService.SysLibResourceManager",
                "Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.CodeGeneratorService",
            }.OrderBy(name => name, StringComparer.Ordinal), failed.OrderBy(name => name, StringComparer.Ordinal));
        }

        [Fact]
        public void AControllerIsClassifiedThroughTheSafetyClientsWithoutTheirServiceAskingItself()
        {
            var persistence = (ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence");
            ICoreContext context = persistence.ProjectContext;
            ICoreObject controller = context.CreateObject(ControllerTargetData.TypeId, null, null);
            ((CoreContext)context).SetTarget(controller);
            try
            {
                // The classifier as 036's service container serves IClassifier; the safety client service asks its clients.
                object classifier = Dlc.Load("Siemens.Simatic.Safety.Tia.FClassifier.FailsafeClassifierService");
                MethodInfo isInDomain = classifier.GetType().GetInterfaces().Single(i => i.Name == "IClassifier").GetMethod("IsInDomain", new[] { typeof(ICoreObject) });

                // A controller without a fail-safe info is not in the safety domain.
                Assert.Equal(1, Convert.ToInt32(isInDomain.Invoke(classifier, new object[] { controller }))); // False (its aliases print as any of them)
            }
            finally
            {
                context.DeleteObjects(new[] { controller });
            }
        }

        [Fact]
        public void EntryClassesAttachInTheContextTheyCheckForUnderTheIdsTheyAreLoadedBy()
        {
            Host.Load();
            var attached = Host.Entries.ToDictionary(entry => entry.Key.FullName, entry => entry.Value);

            // Each in the kind of working context it checks for: online project, persistence, the project's view, a library (whose
            // root, as the online project's, serves the culture manager's read events).
            var contexts = new[]
            {
                "Siemens.Welrator.Lang.Online.Adapters.Connectivity.ConnectionServiceDlc", "Siemens.Welrator.Lang.VatService.Consistency.Idents.AdaptIdentChangesDlc",
                "Siemens.Welrator.Lang.Platform.DOL.Workflow.DocumentEditor.TiaOpenDefaultEditorStrategyViewContextInjectionDlc",
                "Siemens.Welrator.Lang.VatService.VatMonitoring.VatMonitorServiceFactory",
                "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller.LibraryEditorControllerDlc",
                "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller.OnlineEditorControllerDlc",
            }.Select(name => ((Siemens.Automation.Basics.IDlc)attached[name]).WorkingContext)
                .Select(context => $"{context.Scope} {context.WorkingContextEnvironment} {context.IsViewContext} {context.ParentWorkingContext == Dlc.WorkingContext}");
            Assert.Equal(new[]
            {
                "OnlineProject Project False True", "Project Persistence False True", "Project Project True True", "Project Project True True",
                "Library GlobalLibrary False True", "OnlineProject Project False True",
            }, contexts);
            Assert.DoesNotContain("Siemens.Welrator.Safety.UI.AbstractViewService+EmbeddedService", attached.Keys);

            // Those that load a DLC by an id, a keyword or a service the start registers or serves.
            foreach (string entry in new[]
            {
                "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching.SearchDown", "Siemens.Welrator.RSE.Logic.Printing.PrintingPLBlock",
                "Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.CompilationServiceFactoryDlc", "Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling.SSVChangeHandler",
                "Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling.OpcUaConfigurationChangeExtension",
            })
            {
                Assert.Contains(entry, attached.Keys);
            }
        }
    }
}
