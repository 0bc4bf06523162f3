/*
 * Builds and executes block-logic commands that add a user data type or a block for the objects
 * passed as command objects. Both methods check only the processor, turn the params array into the
 * command-object list and add named arguments before calling Execute. The UDT variant fixes the
 * block type and number and derives the post-fix from a flag.
 */
using System;
using System.Linq;

using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Utilities.Commands
{
    public static class IecplCommandExecution
    {
        /// <summary>
        /// Adds a new user data type if possible
        /// </summary>
        public static ICommand ExecuteAddNewUserDataType(
            ICommandProcessor commandProcessor,
            string udtName,
            bool isFailsafeCompliant,
            params ICoreObject[] commandObjects)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            ICommand createCommand = commandProcessor.CreateCommand("IECPL.BlockLogic.AddNewUserDataType");
            // ToList on a null array, which happens if null is passed explicitly for the params,
            // throws ArgumentNullException from LINQ.
            createCommand.CommandObjects = commandObjects.ToList();
            createCommand.Arguments.Add("Type", BlockClass.UDT);
            // The number is fixed at -1 here rather than chosen by the caller, unlike in
            // ExecuteAddNewBlock.
            createCommand.Arguments.Add("Number", -1);
            // For example, isFailsafeCompliant true sends TypePostFix "Safety", and false sends an
            // empty string.
            createCommand.Arguments.Add("TypePostFix", isFailsafeCompliant ? "Safety" : string.Empty);
            createCommand.Arguments.Add("Name", udtName);

            return commandProcessor.Execute(createCommand);
        }

        /// <summary>
        /// Adds a new block if possible
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="openBlock"></param>
        /// <param name="blockName"></param>
        /// <param name="blockType"></param>
        /// <param name="blockNumber"></param>
        /// <param name="blockLanguage"></param>
        /// <param name="typePostFix"></param>
        /// <param name="headerVersion"></param>
        /// <param name="copyObFromLibrary"></param>
        /// <param name="commandObjects"></param>
        public static ICommand ExecuteAddNewBlock(
            ICommandProcessor commandProcessor,
            bool openBlock,
            string blockName,
            BlockClass blockType,
            int blockNumber,
            ProgrammingLanguage blockLanguage,
            string typePostFix,
            string headerVersion,
            bool copyObFromLibrary,
            params ICoreObject[] commandObjects)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            ICommand createCommand = commandProcessor.CreateCommand("IECPL.BlockLogic.AddNewBlock");
            // Every parameter is forwarded one-to-one as a named argument; apart from the
            // processor, none of the values are checked here.
            createCommand.CommandObjects = commandObjects.ToList();
            createCommand.Arguments.Add("OpenBlock", openBlock);
            createCommand.Arguments.Add("Name", blockName);
            createCommand.Arguments.Add("Type", blockType);
            createCommand.Arguments.Add("Number", blockNumber);
            createCommand.Arguments.Add("Language", blockLanguage);
            createCommand.Arguments.Add("TypePostFix", typePostFix);
            createCommand.Arguments.Add("HeaderVersion", headerVersion);
            createCommand.Arguments.Add("CopyOBfromLibrary", copyObFromLibrary);

            return commandProcessor.Execute(createCommand);
        }
    }
}
