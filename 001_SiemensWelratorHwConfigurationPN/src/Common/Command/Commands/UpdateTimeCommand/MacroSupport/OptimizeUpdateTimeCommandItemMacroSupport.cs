/*
 * Writes the macro-script line that recreates an optimize-update-time command item for a subnet.
 * SubnetName must be set before CreateMacro runs, since MacroText reads it each time.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand.Interfaces;
using System;
using System.IO;
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand.MacroSupport
{
    internal class OptimizeUpdateTimeCommandItemMacroSupport : IOptimizeUpdateTimeCommandItemMacroSupport, ICommandMacroItemSupport
    {
        public string SubnetName { get; set; }
        public void CreateMacro(int index, StreamWriter streamWriter)
        {
            if (streamWriter == null)
            {
                throw new ArgumentNullException(nameof(streamWriter));
            }
            // Index 0 is accepted; only negative values throw.
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "index must greater than 0");
            }
            // With index 1 and subnet name net, the line reads: var OptimizeUpdateTimeCommandItem1
            // = optimizeUpdateTimeCommand.AddCommandItem(net);
            streamWriter.WriteLine($"var OptimizeUpdateTimeCommandItem{index} {MacroText}");
        }
        protected internal string MacroText { get { return " = optimizeUpdateTimeCommand.AddCommandItem(" + SubnetName + ");"; } }
    }
}
