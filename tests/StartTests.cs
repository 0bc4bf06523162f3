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
                // Attached in a working context of another kind (online, persistence, view, IPI file, library), or made by its view alone.
                "Siemens.Welrator.Lang.Online.RequiredServices.IConnectionService",
                "Siemens.Welrator.Lang.VatService.Consistency.Idents.AdaptIdentChangesDlc",
                "Siemens.Welrator.Lang.Platform.DOL.Workflow.DocumentEditor.TiaOpenDefaultEditorStrategyViewContextInjectionDlc",
                "Siemens.Welrator.Lang.VatService.VatMonitoring.VatMonitorServiceFactory",
                "Siemens.Welrator.Lang.IPI.File.BL.IpiTargetLookupService",
                "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller.LibraryEditorControllerDlc",
                "Siemens.Welrator.Safety.UI.AbstractViewService+EmbeddedService",
                // An id, keyword or class the start does not give yet (issue 111, items 6 to 11).
                "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching.SearchDown",
                "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching.SearchUp",
                "Siemens.Welrator.RSE.Logic.Printing.PrintingPLBlock",
                "Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.CompilationServiceFactoryDlc",
                "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller.StandardEditorControllerDlc",
                "Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentLibraryServiceMergeSysLibWorkflowIntegration",
                "Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling.OpcUaConfigurationChangeExtension",
                "Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling.SSVChangeHandler",
                // The framework's data type, address and validation services have no stand-in yet (item 16).
                "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.NewSymbolService",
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
        public void EntryClassesAttachInTheContextTheyCheckForUnderTheIdsTheyAreLoadedByAndOnlyTheNamedOnesFail()
        {
            Host.Load();
            var attached = Host.Entries.ToDictionary(entry => entry.Key.FullName, entry => entry.Value);

            // Each in the kind of working context it checks for: online project, persistence, the project's view.
            var contexts = new[]
            {
                "Siemens.Welrator.Lang.Online.Adapters.Connectivity.ConnectionServiceDlc", "Siemens.Welrator.Lang.VatService.Consistency.Idents.AdaptIdentChangesDlc",
                "Siemens.Welrator.Lang.Platform.DOL.Workflow.DocumentEditor.TiaOpenDefaultEditorStrategyViewContextInjectionDlc",
                "Siemens.Welrator.Lang.VatService.VatMonitoring.VatMonitorServiceFactory",
            }.Select(name => ((Siemens.Automation.Basics.IDlc)attached[name]).WorkingContext)
                .Select(context => $"{context.Scope} {context.WorkingContextEnvironment} {context.IsViewContext} {context.ParentWorkingContext == Dlc.WorkingContext}");
            Assert.Equal(new[] { "OnlineProject Project False True", "Project Persistence False True", "Project Project True True", "Project Project True True" }, contexts);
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

            // The ones left, each for the piece it stops at.
            var left = new Dictionary<string, string>
            {
                ["Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AcfFactory"] = "signature check",
                ["Siemens.Welrator.Safety.Common.BlockGeneration.BlockGenerationService"] = "signature check",
                ["Siemens.Welrator.Safety.Core.SignatureService.FailsafeSignatureService"] = "signature check",
                ["Siemens.Welrator.Safety.Core.UserKnowHowProtection.UserKnowHowProtectionStorageService"] = "signature check (the signature service)",
                ["Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheckFailsafeImplementation"] = "signature check",
                ["Siemens.Welrator.Safety.Facade.FEngineFacadeDlc"] = "signature check",
                ["Siemens.Welrator.Safety.Online.SafetyModeService.SafetyModeServiceFactory"] = "signature check",
                ["Siemens.Welrator.Safety.Runtime.Library.FailsafeLibraryService"] = "signature check",
                ["Siemens.Welrator.Safety.Tia.FailsafeService"] = "signature check",
                ["Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.DslInstructionParser"] = "the F-compiler's frame-make templates",
                ["Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService.LcsResourceManager"] = "library content resources (installation data)",
                ["Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService.SysLibResourceManager"] = "the installed system library (installation data)",
                ["Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.CodeGeneratorService"] = "the F-runtime's propagations (installation data)",
                ["Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentLibraryServiceMergeSysLibWorkflowIntegration"] = "the system library's LibraryData root (its hash validator)",
                ["Siemens.Welrator.Lang.IPI.File.BL.IpiTargetLookupService"] = "an IPI file's context (the IPI core's persistence proxy access)",
                ["Siemens.Welrator.Lang.IPI.Target.BL.IpiFileAccessService"] = "an IPI file's context (its persistence with the file's TargetData)",
                // Items 12 to 21 of issue 111, mended on another branch.
                ["Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.IODeviceConversion.SyncDomainAssignmentConverterDlc"] = "request collector",
                ["Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Conversion.ExtendedDeviceNameConversion.ExtendedDeviceNameConverterDlc"] = "request collector",
                ["Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Conversion.ForcedRedundancyConversion.ForcedRedundancyConverterDlc"] = "request collector",
                ["Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.ConfigService.GenericMethodsIecplConfigService"] = "compile commands",
                ["Siemens.Welrator.Lang.BlockInterface.Services.UDAProvider.CfcUdaDescriptionProvider"] = "CFC UDA description",
                ["Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl.ProjectOptionService+Dlc"] = "project path",
                ["Siemens.Welrator.Lang.IPI.Upgrade.IpiUpgradeService"] = "project root",
                ["Siemens.Welrator.Lang.IPI.Upgrade.IpiUpgradeServiceIpe"] = "project root",
                ["Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller.LibraryEditorControllerDlc"] = "culture manager's read events",
                ["Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller.OnlineEditorControllerDlc"] = "culture manager's read events",
                ["Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller.StandardEditorControllerDlc"] = "culture manager's read events",
                ["Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.NewSymbolService"] = "domain services",
                ["Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings.BlockEditorFramePropertyContainer"] = "print scale setting",
                ["Siemens.Welrator.Safety.FPlugin.Integration.FDynamicPlugIn"] = "F-plugin package",
            };
            Assert.Empty(Dlc.Failed.Keys.Except(left.Keys));
        }
    }
}
