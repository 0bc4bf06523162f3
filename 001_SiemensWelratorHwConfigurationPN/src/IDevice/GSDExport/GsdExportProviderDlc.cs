/*
 * Offers an "Export" action through the Openness feature mechanism on device items and carries it
 * out by handing the work to the command processor. Initialize registers the action. When the
 * action runs, Execute checks in turn that the object is an IDevice interface submodule, that its
 * device's configuration is clean, and that the export path is absolute, acceptable and not
 * already an existing file. It then builds the export command with label, description and path
 * arguments and runs it against a command target loaded by type name. A failed check or a failed
 * command surfaces as a user exception carrying a feedback key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport
{
    internal class GsdExportProviderDlc : HwConfiguration.Basics.Basics.DlcBase, IHwcnOpennessFeaturePlugin
    {
        private const string s_GsdExportProviderFeature = "Siemens.Engineering.HW.Features.GsdExportProvider";
        private const string s_GsdExportCommand = "Hwcn.PN.IDeviceGsdExport.Export";
        private const string s_GsdExportCommandTarget = "Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.GsdExportCommandTarget";

        public string FeatureName => s_GsdExportProviderFeature;
        public string BrowsableTypeName => GetType().FullName;
        /// <summary>
        /// Core objects of type DeviceItemBaseData pass this predicate and all other objects fail
        /// it.
        /// </summary>
        public Predicate<ICoreObject> CheckMethod => (ICoreObject coreObject) => coreObject.IsTypeOf(typeof(DeviceItemBaseData));
        /// <summary>
        /// The action is registered with context undo behavior and a null return type, so its
        /// result holds only the success flag.
        /// </summary>
        public void Initialize(IHwcnOpennessConfigurableFeature feature) => feature.ProvideAction(new ExportGsdCommand("Export", OpnsUndoBehavior.Context, null));
        /// <summary>
        /// The clone is a fresh provider attached to the given context, and no state is copied from
        /// this instance; a null context throws before anything is created.
        /// </summary>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext is null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            var clone = new GsdExportProviderDlc();
            clone.Attach(workingContext);
            return clone;
        }

        private sealed class ExportGsdCommand : IHwcnOpennessActionExtension
        {
            private const string s_ExportParam_Path = "exportPath";
            private const string s_ExportParam_Label = "designation";
            private const string s_ExportParam_Description = "description";

            public string Name { get; }
            public OpnsUndoBehavior UndoBehavior { get; }
            public OpennessTypeInfo ReturnType { get; }

            private const string s_OpennessFeedbackResources = "Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions";
            private const string s_FeedbackServiceId = "PnFunctionsInterfaceSubmodulesFeedback";

            /// <summary>
            /// Each access builds a new ResourceManager over the PNFunctions resources in the
            /// assembly that defines PNFunctions.
            /// </summary>
            public static ResourceManager ResManager => new ResourceManager(s_OpennessFeedbackResources, typeof(PNFunctions).Assembly);

            public ExportGsdCommand(string name, OpnsUndoBehavior undoBehavior, Type returnType)
            {
                Name = name;
                UndoBehavior = undoBehavior;
                ReturnType = returnType;
            }

            /// <summary>
            /// A null object or a missing command processor returns a false result rather than
            /// throwing. The clean-configuration check runs before the parameters are read, so a
            /// bad path is reported only once the configuration is clean.
            /// </summary>
            public HwcnOpennessActionResult Execute(IHwcnOpennessActionParameters parameters)
            {
                bool result = false;
                ICoreObject coreObject = parameters.CoreObject;
                // A non-null object that is not an IWorkingContextProvider makes this cast throw,
                // while a null object leaves the context null and is returned on just below.
                IWorkingContext workingContext = ((IWorkingContextProvider)coreObject)?.WorkingContext;

                if (coreObject is null)
                {
                    return new HwcnOpennessActionResult(null, result);
                }
                IConfigObject interfaceSubmodule = coreObject.GetConfigObject();
                if (!IDeviceUtility.IsIDeviceInterface(interfaceSubmodule))
                {
                    throw new ConfigOpennessUserException(s_FeedbackServiceId, "OPN_NotIDeviceInterface");
                }

                CheckCleanCompile(coreObject, workingContext);
                GsdExportParams gsdExportParams = GetParameters(parameters);

                // The processor is looked up by name, and anything that does not load as an
                // ICommandProcessor ends the action with a false result.
                if (!(workingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") is ICommandProcessor commandProcessor))
                {
                    return new HwcnOpennessActionResult(null, result);
                }
                ICommand command = commandProcessor.CreateCommand(s_GsdExportCommand);

                // When CreateCommand returns null, nothing runs and the result stays false.
                if (command != null)
                {
                    // The arguments are keyed by the names GsdExportParams assigns (Label,
                    // Description, Path), not by the Openness parameter names.
                    command.Arguments = new NameObjectCollection(3)
                    {
                        {
                            gsdExportParams.Designation.Key,
                            gsdExportParams.Designation.Value
                        },
                        {
                            gsdExportParams.Description.Key,
                            gsdExportParams.Description.Value
                        },
                        {
                            gsdExportParams.ExportPath.Key,
                            gsdExportParams.ExportPath.Value
                        }
                    };
                    command.CommandObjects = new List<ICoreObject>
                    {
                        coreObject
                     };
                    // The "as" cast yields a null target if the loaded object is not an
                    // ICommandTarget.
                    command.CommandTarget = workingContext.DlcManager.Load(s_GsdExportCommandTarget, true) as ICommandTarget;

                    ICommandProcessorResult commandResult = commandProcessor.Execute(command, CommandProcessingStrategy.Execute);
                    // Only Succeeded counts as success. Any other code throws, passing the
                    // command's return value as message text when it is a string and empty text
                    // otherwise.
                    if (commandResult.CommandResult.ReturnCode == CommandReturnCodes.Succeeded)
                    {
                        result = true;
                    }
                    else
                    {
                        string gsdExportErrorFeedback = commandResult.CommandResult.ReturnValue as string;
                        throw new ConfigOpennessUserException(s_FeedbackServiceId, "OPN_GsdExportCmdError", (MultilingualText)(gsdExportErrorFeedback ?? string.Empty));
                    }
                }
                return new HwcnOpennessActionResult(null, result);
            }
            
            /// <summary>
            /// Pairs each value with the argument key the export command is given. Designation and
            /// description may be null, because only the path is validated.
            /// </summary>
            private struct GsdExportParams
            {
                private readonly KeyValuePair<string, string> exportPath;
                private readonly KeyValuePair<string, string> designation;
                private readonly KeyValuePair<string, string> description;

                public KeyValuePair<string, string> ExportPath => exportPath;
                public KeyValuePair<string, string> Designation => designation;
                public KeyValuePair<string, string> Description => description;

                public GsdExportParams(string exportPath, string designation, string description)
                {
                    this.exportPath = new KeyValuePair<string, string>("Path", exportPath);
                    this.designation = new KeyValuePair<string, string>("Label", designation);
                    this.description = new KeyValuePair<string, string>("Description", description);
                }
            }

            /// <summary>
            /// All three Openness parameters are read, but only the path is checked, and its checks
            /// run in a fixed order: non-blank, unchanged by full-path normalization, passing
            /// IsAcceptablePath, and not already existing.
            /// </summary>
            private static GsdExportParams GetParameters(IHwcnOpennessActionParameters parameters)
            {
                FileInfo exportPathParameter = parameters.GetParameterValue<FileInfo>(s_ExportParam_Path);
                string designationParameter = parameters.GetParameterValue<string>(s_ExportParam_Label);
                string descriptionParameter = parameters.GetParameterValue<string>(s_ExportParam_Description);

                string exportPath = exportPathParameter?.FullName;

                if (string.IsNullOrWhiteSpace(exportPath))
                {
                    throw new ConfigOpennessUserException(s_FeedbackServiceId, "OPN_EmptyExportPath");
                }

                // A path that normalization would rewrite fails here with the same feedback as a
                // relative path.
                if (Path.GetFullPath(exportPath) != exportPath || !IsAcceptablePath(exportPath))
                {
                    throw new ConfigOpennessUserException(s_FeedbackServiceId, "OPN_NotAbsolutePath");
                }

                // FileInfo.Exists is true only for an existing file, so a directory at that path
                // does not trigger this error.
                if (exportPathParameter.Exists)
                {
                    throw new ConfigOpennessUserException(s_FeedbackServiceId, "OPN_ExportingPathAlreadyExists");
                }

                return new GsdExportParams(exportPath, designationParameter, descriptionParameter);
            }


            /// <summary>
            /// Walks from the interface to its CPU's device and asks the change observer whether
            /// that device is clean; when no observer resolves, the check is skipped.
            /// </summary>
            private static void CheckCleanCompile(ICoreObject centralInterface, IWorkingContext workingContext)
            {
                IHwcnChangeObserver changeObserver = workingContext.DlcResolver.Get<IHwcnChangeObserver>();
                if (changeObserver != null && !changeObserver.IsClean(centralInterface.GetCpu().GetDevice()))
                {
                    throw new ConfigOpennessUserException(s_FeedbackServiceId, "OPN_CmdNotCleanConfiguration");
                }
            }

            /// <summary>
            /// The rejecting tests run first, and only a path that survives them is accepted as
            /// rooted or as starting with a double slash. For example, "C:\x" is accepted as
            /// rooted, "C:\a\..\b" is rejected for "..", and "a\b.xml" falls through to false.
            /// </summary>
            private static bool IsAcceptablePath(string path)
            {
                if (string.IsNullOrWhiteSpace(path))
                {
                    return false;
                }

                // A root alone, such as "C:\" with three characters, is rejected here.
                if (path.Length < 4)
                {
                    return false;
                }

                if (path.Contains(".."))
                {
                    return false;
                }

                if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                {
                    return false;
                }

                // Only the final name segment is tested against the file-name characters, because
                // that set also contains the separators and the drive colon that a full path
                // legitimately holds.
                if (Path.GetFileName(path).IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    return false;
                }

                if (Path.IsPathRooted(path))
                {
                    return true;
                }

                if (path.StartsWith("\\\\", StringComparison.InvariantCulture))
                {
                    return true;
                }

                if (path.StartsWith("//", StringComparison.InvariantCulture))
                {
                    return true;
                }

                return false;
            }
        }
    }
}
