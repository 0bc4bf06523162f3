/*
 * Builds the disassembly text for a classic code block. It packs the block's code bytes and a flag
 * into a named command, then runs that command through the command processor found by the block's
 * own locator. Only a successful return code yields text.
 */
using System.Collections.Generic;

using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public static class InternalBlockUtilities
    {
        /// <summary>
        /// Disassembles the block logic for classic blocks and returns the disasm result string.
        /// </summary>
        /// <param name="block"></param>
        /// <param name="mc7Buffer"></param>
        /// <param name="extendedSacInfo"></param>
        /// <returns></returns>
        public static string DisassembleClassicCode(ICodeBlock block, byte[] mc7Buffer = null, bool extendedSacInfo = false)
        {
            // The null check comes before the casts below, so a missing block throws
            // ArgumentNullException rather than a cast or null error.
            if (block == null)
            {
                throw new System.ArgumentNullException("block");
            }

            // The argument list is positional: the code bytes come first, then the extended flag.
            List<object> args = new List<object>();
            // When no buffer is passed, the MC7 bytes of the block's loadable binary are used. The
            // explicit casts throw InvalidCastException if the block or its binary is not of the
            // expected interface.
            args.Add(mc7Buffer ?? ((IClassicLoadableBinary)((IIECPLObject)block).LoadableBinary).MC7);
            args.Add(extendedSacInfo);
            ICommandProcessor processor = ((IIECPLObject)block).DlcLocater().GetCommonService<ICommandProcessor>();

            ICommand command = processor.CreateCommand("IECPL.BlockLogic.GetClassicDisassemblerString", args);
            processor.Execute(command);

            if (command.CommandResult.ReturnCode == CommandReturnCodes.Ok)
            {
                // The `as` cast gives null if the command returned something other than a string.
                return command.CommandResult.ReturnValue as string;
            }
            // Any return code other than Ok gives an empty string, so callers cannot tell a failed
            // command from an empty disassembly.
            return string.Empty;
        }
    }
}
