/*
 * Implements the command that asks the project compatibility service to enable the service pack
 * feature set for version 14.0.1.0. The command UI is enabled only for an offline, writable
 * project opened in project or compare-source mode whose PLC version is below that version.
 * Execute does not repeat those checks: it returns ErrorRollback when the service is missing or
 * refuses, and Handled otherwise. Macros and undo are not supported, and every description output
 * is the same tooltip text.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.Lang.Blocks.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal class UpgradeProject : ICommandTarget
    {
        public const string CommandID =
            "IECPL.BlockEditorFrame.Instructions.UpgradeProject";

        private static readonly Version s_VersionToCheck = new Version(14, 0, 1, 0);

        /// <summary>
        /// May be null; Execute and UpdateCommandUI handle that case instead of the constructor.
        /// </summary>
        private readonly IProjectCompatibilityForServicePack m_ProjectCompatibilityService;
        private readonly VelvoTroVersionProvider m_PlcVersionProvider;
        private readonly BlockKind m_BlockKind;
        private readonly bool m_IsFromReadonlyProject;
        private readonly EditorMode m_EditorMode;

        public UpgradeProject(IProjectCompatibilityForServicePack projectCompatibilityService,
            VelvoTroVersionProvider plcVersionProvider,
            BlockKind blockKind,
            bool isFromReadonlyProject,
            EditorMode editorMode)
        {
            // A null version provider is rejected here because UpdateCommandUI calls it without a
            // check.
            if (plcVersionProvider == null)
            {
                throw new ArgumentNullException(nameof(plcVersionProvider));
            }
            m_ProjectCompatibilityService = projectCompatibilityService;
            m_PlcVersionProvider = plcVersionProvider;
            m_BlockKind = blockKind;
            m_IsFromReadonlyProject = isFromReadonlyProject;
            m_EditorMode = editorMode;
        }

        public CommandResult Execute(
            [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
                Justification = "not possible to attach wrongly typed objects to command")] ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            if (m_ProjectCompatibilityService == null)
            {
                return CommandResults.ErrorRollback();
            }
            // The service reports whether the feature set for s_VersionToCheck was enabled, and
            // false rolls the command back.
            bool converted =
                m_ProjectCompatibilityService.TryEnableServicePackFeatureSet(
                    s_VersionToCheck);
            if (!converted)
            {
                return CommandResults.ErrorRollback();
            }

            return CommandResults.Handled();
        }

        public bool UpdateCommandUI(
            [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
                Justification = "not possible to attach wrongly typed objects to command")] ICommand command,
            [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
                Justification =
                    "not possible to attach wrongly typed objects to command update")] ICommandUIUpdate updateUi)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            if (updateUi == null)
            {
                throw new ArgumentNullException(nameof(updateUi));
            }
            // The checks run in this order, and each failing one disables the command and returns
            // true at once. So the PLC version is read only when the service is present, the block
            // kind is OfflineProject, the project is not read-only and the mode is InProject or
            // CompareSource.
            if (m_ProjectCompatibilityService == null)
            {
                updateUi.Enabled = false;
                return true;
            }
            if (m_BlockKind != BlockKind.OfflineProject)
            {
                updateUi.Enabled = false;
                return true;
            }
            if (m_IsFromReadonlyProject)
            {
                updateUi.Enabled = false;
                return true;
            }
            if (m_EditorMode != EditorMode.InProject && m_EditorMode != EditorMode.CompareSource)
            {
                updateUi.Enabled = false;
                return true;
            }
            Version currentPlcVersion = m_PlcVersionProvider.GetPlcVersion();
            if (currentPlcVersion < s_VersionToCheck)
            {
                updateUi.Enabled = true;
            }
            else
            {
                updateUi.Enabled = false;
            }
            // Returns true in every branch; only Enabled is changed.
            return true;
        }

        public string CreateMacro(
            [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
                Justification = "not possible to attach wrongly typed objects to command")] ICommand command)
        {
            // reject Macros
            return null;
        }

        public TargetUndoBehavior GetUndoBehavior(
            [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
                Justification = "not possible to attach wrongly typed objects to command")] ICommand command)
        {
            return TargetUndoBehavior.Unsupported;
        }

        public bool IsResponsible(
            [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
                Justification = "not possible to attach wrongly typed objects to command")] ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            // Matching is by exact command id; arguments play no part.
            return command.CommandID == CommandID;
        }

        public void GetDescription(
            [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
                Justification =
                    "not possible to attach wrongly typed objects to command description")] ICommand command,
            out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription,
            out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // The chained assignment gives all three outputs the same MultiLanguageString
            // instance, built from the TooltipUpgradeProject key with InstructionBrowser as the
            // resource type. The command's arguments are not used.
            simpleDescription =
                detailedDescription =
                    tooltipText =
                        new MultiLanguageString(nameof(InstructionBrowserResources.TooltipUpgradeProject),
                            typeof(InstructionBrowser));
        }
    }

}
