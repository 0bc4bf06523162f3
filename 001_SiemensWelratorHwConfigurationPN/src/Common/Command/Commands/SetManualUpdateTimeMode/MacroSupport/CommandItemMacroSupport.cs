/*
 * Writes one macro line that records a set-manual-update-time-mode command item from the three
 * stored values, which are inserted unquoted. Example: index 2, names Dev1 and MS1, and time 128
 * give "var SetManualUpdateTimeModeCommandItem2  =
 * setManualUpdateTimeModeCommand.AddCommandItem(Dev1, MS1, 128);", with two spaces because
 * MacroText begins with one.
 */
using System;
using System.IO;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.SetManualUpdateTimeMode.MacroSupport
{
    internal class CommandItemMacroSupport : ICommandMacroItemSupport
    {
        protected string MacroText => $" = setManualUpdateTimeModeCommand.AddCommandItem({this.IoDeviceInterfaceName}, {this.MasterSystemName}, {this.UpdateTimeToSet});";

        public object IoDeviceInterfaceName { get; set; }

        public object MasterSystemName { get; set; }

        public object UpdateTimeToSet { get; set; }

        public void CreateMacro(int index, StreamWriter streamWriter)
        {
            if (streamWriter == null)
            {
                throw new ArgumentNullException(nameof(streamWriter));
            }

            // Zero is accepted; only negative indices throw.
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "index must greater than 0");
            }

            streamWriter.WriteLine($"var SetManualUpdateTimeModeCommandItem{index} {this.MacroText}");
        }
    }
}
