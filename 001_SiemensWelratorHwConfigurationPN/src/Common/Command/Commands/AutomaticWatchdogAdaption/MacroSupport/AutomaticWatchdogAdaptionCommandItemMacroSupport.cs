/*
 * Writes the macro line that re-creates one watchdog adaption item for a named subnet.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.AutomaticWatchdogAdaption.MacroSupport
{
    using System;
    using System.IO;

    internal class AutomaticWatchdogAdaptionCommandItemMacroSupport : ICommandMacroItemSupport
    {
        public string SubnetName { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="subnetName"></param>
        public AutomaticWatchdogAdaptionCommandItemMacroSupport(string subnetName)
        {
            SubnetName = subnetName ?? throw new ArgumentNullException("subnetName");
        }

        protected internal string MacroText =>
            " = automaticWatchdogAdaptionCommand.AddAutomaticWatchdogAdaptionCommandItem(" + SubnetName + ");";

        public void CreateMacro(int index, StreamWriter streamWriter)
        {
            if (streamWriter == null)
            {
                throw new ArgumentNullException("streamWriter");
            }

            // Only negative indexes are rejected; 0 is accepted.
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "index must greater than 0");
            }

            // Example: index 2 and subnet name Net1 give "var
            // AutomaticWatchdogAdaptionCommandItem2  =
            // automaticWatchdogAdaptionCommand.AddAutomaticWatchdogAdaptionCommandItem(Net1);"
            // with two spaces, because MacroText starts with one, and the name is inserted without
            // quotes.
            streamWriter.WriteLine($"var AutomaticWatchdogAdaptionCommandItem{index} {MacroText}");
        }
    }
}
