using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    /// <summary>
    /// The insert command of an instruction element (its command id, with its argument and additional arguments), the
    /// instruction data put on the clipboard for it, and the key its online help is found by.
    /// </summary>
    public static class GuiElementNodeCommands
    {
        private const string c_HelpInfoArgument = "Siemens.Simatic.IECPL.HelpInfo";

        /// <summary>The element's command, created by the processor, with the element's arguments.</summary>
        public static ICommand PrepareCommand(this IGuiElementNode node, ICommandProcessor processor)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }
            if (processor == null)
            {
                throw new ArgumentNullException(nameof(processor));
            }
            var arguments = new NameObjectCollection();
            if (!string.IsNullOrEmpty(node.ArgumentKey))
            {
                arguments[node.ArgumentKey] = node.ArgumentValue;
            }
            string[,] additionalArguments = node.AdditionalArguments;
            for (int i = 0; additionalArguments != null && i < additionalArguments.GetLength(0); i++)
            {
                arguments[additionalArguments[i, 0]] = additionalArguments[i, 1];
            }
            return processor.CreateCommand(node.CommandId, null, arguments);
        }

        /// <summary>The element's command aimed at the logic of the editor.</summary>
        public static ICommand CreateInsertCommand(this IGuiElementNode node, IBlockEditorControlBase controlBase)
        {
            if (controlBase == null)
            {
                throw new ArgumentNullException(nameof(controlBase));
            }
            ICommand command = node.PrepareCommand(controlBase.CommandProcessor);
            command.CommandTarget = controlBase.BlockEditorLogicBase;
            return command;
        }

        /// <summary>Inserts the element into the editor's block, through the editor's command processor.</summary>
        public static void SendInsertItemCommand(this IGuiElementNode node, IBlockEditorControlBase controlBase)
        {
            ICommand command = node.CreateInsertCommand(controlBase);
            controlBase.CommandProcessor.Execute(command);
        }

        /// <summary>Fills the instruction data with the element's command and arguments.</summary>
        public static void PrepareInstructionData(this IGuiElementNode node, IInstructionData instructionData)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }
            if (instructionData == null)
            {
                throw new ArgumentNullException(nameof(instructionData));
            }
            instructionData.CommandID = node.CommandId;
            instructionData.ArgumentKey = node.ArgumentKey;
            instructionData.ArgumentValue = node.ArgumentValue;
            instructionData.AdditionalArguments = node.AdditionalArguments;
        }

        /// <summary>
        /// The help key of the element: the instruction it inserts, followed by its help info argument where it has
        /// one (as the help service looks a mnemonic up with the help info of its overload).
        /// </summary>
        public static string GetHelpKey(this IGuiElementNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }
            string key = node.ArgumentValue ?? string.Empty;
            string[,] additionalArguments = node.AdditionalArguments;
            for (int i = 0; additionalArguments != null && i < additionalArguments.GetLength(0); i++)
            {
                if (string.Equals(additionalArguments[i, 0], c_HelpInfoArgument, StringComparison.InvariantCultureIgnoreCase))
                {
                    return key + additionalArguments[i, 1];
                }
            }
            return key;
        }
    }
}
