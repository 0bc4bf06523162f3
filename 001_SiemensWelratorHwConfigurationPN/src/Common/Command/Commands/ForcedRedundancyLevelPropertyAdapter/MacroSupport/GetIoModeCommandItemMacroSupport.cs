/*
 * Writes one macro-script line that records a call adding an IO-mode property adapter command
 * item, so a recorded command sequence can be written out as script text. The caller sets
 * InterfaceSubmoduleName before CreateMacro runs, because MacroText reads it each time it is
 * built.
 */
using System;
using System.IO;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.IoModePropertyAdapter.Interfaces;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.ForcedRedundancyLevelPropertyAdapter.MacroSupport
{
    internal class GetIoModeCommandItemMacroSupport : IGetIoModeCommandItemMacroSupport, ICommandMacroItemSupport
    {
        public string InterfaceSubmoduleName { get; set; }

        public void CreateMacro(int index, StreamWriter streamWriter)
        {
            if (streamWriter == null)
            {
                throw new ArgumentNullException(nameof(streamWriter));
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "index must greater than 0");
            }
            // With index 2 and InterfaceSubmoduleName "sub", the line is: var
            // GetIoModePropertyAdapterCommandItem2  =
            // getIoModePropertyAdapterCommandItem.AddCommandItem(sub); the name goes in without
            // quotes.
            streamWriter.WriteLine($"var GetIoModePropertyAdapterCommandItem{index} {MacroText}");
        }

        protected internal string MacroText
        {
            get { return " = getIoModePropertyAdapterCommandItem.AddCommandItem(" + InterfaceSubmoduleName + ");"; }
        }
    }
}
