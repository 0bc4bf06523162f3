/*
 * Implements a command, run through the command processor, that records a new version for either a
 * whole library or a single library element. The static helpers create the command by id, set the
 * logic object as its target and fill in Name, Version, ControllerTarget and either LibGuid or
 * TypeGuid. On execution the target tells the two cases apart by whether LibGuid is set. It parses
 * the matching guid and passes it with the version to InstructionLogic. The same test picks the
 * resource text for the command's descriptions.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal class UpdateLibraryVersion : ICommandTarget
    {
        /// <summary>
        /// IsResponsible accepts a command only when its CommandID equals this string.
        /// </summary>
        public const string CommandID = "IECPL.BlockEditorFrame.Instructions.UpdateLibraryVersion";

        private readonly InstructionLogic m_InstructionLogic;

        public UpdateLibraryVersion(InstructionLogic logic)
        {
            m_InstructionLogic = logic;
        }

        /// <summary>
        /// Adds TypeGuid and no LibGuid, so Execute treats the command as an element update.
        /// </summary>
        public static void InvokeForElement(InstructionLogic logic, string name, string typeGuid, string version)
        {
            ICommandProcessor processor = logic.CommandProcessor;

            var command = processor.CreateCommand(CommandID);
            command.CommandTarget = logic;
            command.Arguments.Add("Name", name);
            command.Arguments.Add("TypeGuid", typeGuid);
            command.Arguments.Add("Version", version);
            command.Arguments.Add("ControllerTarget", logic.ControllerTarget);
            processor.Execute(command);
        }

        /// <summary>
        /// Adds LibGuid, which makes IsLibraryUpdate true and sends Execute to StoreLibraryVersion.
        /// </summary>
        public static void InvokeForLibrary(InstructionLogic logic, string name, string libGuid, string version)
        {
            ICommandProcessor processor = logic.CommandProcessor;

            var command = processor.CreateCommand(CommandID);
            command.CommandTarget = logic;
            command.Arguments.Add("Name", name);
            command.Arguments.Add("LibGuid", libGuid);
            command.Arguments.Add("Version", version);
            command.Arguments.Add("ControllerTarget", logic.ControllerTarget);
            processor.Execute(command);
        }


        CommandResult ICommandTarget.Execute(ICommand command)
        {
            if (command is null)
            {
                throw new System.ArgumentNullException(nameof(command));
            }

            // The version string is passed on unchanged; only the guid arguments are parsed.
            string newVersion = (string)command.Arguments["Version"];

            if (IsLibraryUpdate(command))
            {
                // new Guid(string) throws FormatException for text that is not a guid, so a
                // malformed argument stops the command before anything is stored.
                System.Guid libGuid = new System.Guid((string)command.Arguments["LibGuid"]);
                m_InstructionLogic.StoreLibraryVersion(libGuid, newVersion);
            }
            else
            {
                System.Guid typeGuid = new System.Guid((string)command.Arguments["TypeGuid"]);
                m_InstructionLogic.StoreElementVersion(typeGuid, newVersion);
            }

            return new CommandResult(CommandReturnCodes.Handled);
        }

        /// <summary>
        /// Returns true without changing any property of updateUI.
        /// </summary>
        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            return true;
        }

        string ICommandTarget.CreateMacro(ICommand command)
        {
            return null;
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.Unsupported;
        }

        bool ICommandTarget.IsResponsible(ICommand command)
        {
            
            if (command is null)
            {
                throw new System.ArgumentNullException(nameof(command));
            }
            return command.CommandID == CommandID;
        }

        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command is null)
            {
                throw new System.ArgumentNullException(nameof(command));
            }
            // A null Name becomes an empty string and is the single format argument. All three
            // outputs use the same key and argument.
            string name = (string)command.Arguments["Name"] ?? string.Empty;
            var key = IsLibraryUpdate(command) ?
                nameof(CommandResources.DescriptionUpdateLibraryVersion) :
                nameof(CommandResources.DescriptionUpdateLibraryElementVersion);

            simpleDescription =
                new MultiLanguageString(key, typeof(CommandResources), new object[] { name });
            detailedDescription =
                new MultiLanguageString(key, typeof(CommandResources), new object[] { name });
            tooltipText =
                new MultiLanguageString(key, typeof(CommandResources), new object[] { name });
        }

        /// <summary>
        /// A non-null LibGuid argument marks a library update; every other command counts as an
        /// element update.
        /// </summary>
        private static bool IsLibraryUpdate(ICommand command)
        {
            return command.Arguments["LibGuid"] != null;
        }
    }

}
