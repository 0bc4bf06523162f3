/*
 * Writes one macro line per item to the given stream, naming the assigned variable by the item's
 * index.
 */
using System;
using System.IO;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CheckRedundancyLevel.MacroSupport
{
    /// <summary>
    /// Records one CheckRedundancyLevel item as a macro line that assigns a numbered variable.
    /// </summary>
    internal class CheckRedundancyLevelCommandItemMacroSupport : ICheckRedundancyLevelCommandItemMacroSupport4PN
    {
        public string SubModuleName { get; set; }

        public void CreateMacro(int index, StreamWriter streamWriter)
        {
            if (streamWriter == null)
            {
                throw new ArgumentNullException(nameof(streamWriter));
            }

            if (index < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "index must not be negative");
            }

            // For index 2 and SubModuleName PN_IF, the line reads "var
            // CheckRedundancyLevelCommandItem2 =
            // checkRedundancyLevelCommand.AddCheckRedundancyLevelCommandItem(PN_IF);". The name is
            // written as it stands, and a null name leaves the parentheses empty.
            streamWriter.WriteLine($"var CheckRedundancyLevelCommandItem{index} = checkRedundancyLevelCommand.AddCheckRedundancyLevelCommandItem({this.SubModuleName});");
        }
    }
}
