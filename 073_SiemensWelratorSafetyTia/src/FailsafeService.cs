/*
 * Answers two safety-related commands and registers a failsafe release-management service when
 * attached. On attach it loads a global assembly set once per process, tracked by a static flag,
 * then registers the service under a fixed ID. IsResponsible accepts only the IDs in a static
 * list, and Execute maps each handled ID to a result. The option-package check always succeeds
 * with true, while the migrated-program check compares underscore-separated versions against the
 * current safety product version. The remaining command-target and factory members return fixed
 * defaults.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Safety.Interface;
using static Siemens.Welrator.Safety.Interface.Dlcs;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Tia.Security;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia
{
    internal class FailsafeService : AbstractDlc, ICommandTarget, IBusinessLogicObjectFactory
    {
        /// <summary>
        /// Static, so every instance shares it; it stays false while the assembly iteration reports
        /// failure, so the next attach retries the load.
        /// </summary>
        private static bool s_IsLoaded;
        private const string Arguments = "arguments";
        /// <summary>
        /// IsResponsible matches command IDs against this list by exact, case-sensitive string
        /// comparison.
        /// </summary>
        private static readonly List<string> s_CommandsSupported = new()
        {
            "S7FP.CheckForMissingOptionPackageFP","S7FP.CanImportMigratedDSProgram"
        };

        /// <summary>
        /// Private, so no code outside this class can create an instance with new.
        /// </summary>
        private FailsafeService()
        {

        }

        protected override void OnPostAttach()
        {
            if (!s_IsLoaded)
            {
                // Stores the iterator's result, so a false return leaves the flag unset and the
                // set is iterated again on a later attach.
                s_IsLoaded = new AssemblyIterator().IterateOverAssemblySet(TiaLoader.AssembliesGlobal, false);
            }
            // Runs on every attach, including attaches after the assemblies are already loaded.
            Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);
        }

        #region ICommandTarget Members

        public bool IsResponsible(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");
            return s_CommandsSupported.Contains(command.CommandID);
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            return true;
        }

        /// <summary>
        /// Checks for missing option packages for import and removing FP.
        /// </summary>
        /// <param name="command">The command object to execute.</param>
        /// <returns>
        /// When command is "S7FP.CheckForMissingOptionPackage", result value is always true.
        /// When command is "S7FP.CanImportMigratedDSProgram", true if the product version of the current project contains one of the given versions.
        /// </returns>
        public CommandResult Execute(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            // Unmatched IDs skip every switch case and return this default of NotResponsible with
            // a false value.
            var commandResult = new CommandResult
            {
                ReturnCode = CommandReturnCodes.NotResponsible,
                ReturnValue = false
            };

            var commandId = command.CommandID;

            switch (commandId)
            {
                case "S7FP.CheckForMissingOptionPackage":
                case "S7FP.CheckForMissingOptionPackageFP":
                    commandResult.ReturnCode = CommandReturnCodes.Success;
                    commandResult.ReturnValue = true;
                    break;

                case "S7FP.CanImportMigratedDSProgram":
                    commandResult.ReturnCode = CommandReturnCodes.Success;
                    // A null argument still yields Success, but ReturnValue stays false.
                    if (command.Arguments[Arguments] is not null)
                    {
                        var userProjectVersion = Resolve<IFailsafeReleaseManagementService>().GetCurrentSafetyProductVersion().Id;
                        // Each part is a substring match: with argument "A_B" the candidates are
                        // "A" and "B", and a version Id "xB1" contains "B", so the value becomes
                        // true and the loop stops early.
                        foreach (var canImportVersion in ((string)command.Arguments[Arguments]).Split('_'))
                        {
                            if (userProjectVersion.Contains(canImportVersion))
                            {
                                commandResult.ReturnValue = true;
                                break;
                            }
                        }
                    }
                    break;
            }
            return commandResult;
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Every command is reported as not undoable.
            return TargetUndoBehavior.NotUndoable;
        }

        public string CreateMacro(ICommand command)
        {
            return string.Empty;
        }

        public void GetDescription(ICommand command, out Automation.Basics.MultiLanguageString simpleDescription, out Automation.Basics.MultiLanguageString detailedDescription, out Automation.Basics.MultiLanguageString tooltipText)
        {
            Automation.Basics.MultiLanguageString mlstring = new(string.Empty);
            // All three outputs receive the same empty multi-language string instance.
            simpleDescription = detailedDescription = tooltipText = mlstring;
        }
        #endregion

        #region IBusinessLogicObjectFactory Members

        IBusinessLogicObject IBusinessLogicObjectFactory.CreateBusinessLogicObject(Automation.ObjectFrame.ICoreObject coreObject, int serviceCookie)
        {
            // Returns null for every core object and cookie, so this factory creates no
            // business-logic objects.
            return null;
        }

        #endregion
    }
}
