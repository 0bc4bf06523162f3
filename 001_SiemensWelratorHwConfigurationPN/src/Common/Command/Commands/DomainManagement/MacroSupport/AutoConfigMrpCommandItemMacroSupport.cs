/*
 * Holds the subnet and configured ring names for one auto-configure MRP item. Writes the macro
 * line that adds that item to the autoConfigMrpCommand variable declared by
 * AutoConfigMrpCommandMacroSupport.
 */
using System;
using System.IO;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.MacroSupport
{
    /// <summary>
    /// Macrosupport for a AutoConfigMrpCommandItem.
    /// </summary>
    internal class AutoConfigMrpCommandItemMacroSupport : IAutoConfigMrpCommandItemMacroSupport
    {
        public AutoConfigMrpCommandItemMacroSupport(string subnetName, string mrpRingName)
        {
            // Both names are required at construction, but the public setters accept later changes
            // without checks.
            SubnetName = subnetName ?? throw new System.ArgumentNullException(nameof(subnetName));
            ConfiguredMrpRingName = mrpRingName ?? throw new System.ArgumentNullException(nameof(mrpRingName));
        }

        #region IAutoConfigMrpCommandItemMacroSupport Members

        public string SubnetName { get; set; }
        public string ConfiguredMrpRingName { get; set; }
        #endregion

        #region ICommandMacroItemSupport Members

        public void CreateMacro(int index, StreamWriter streamWriter)
        {
            if (streamWriter == null) throw new ArgumentNullException(nameof(streamWriter));
            // Only negative indexes throw; 0 is accepted and is the first item's index.
            if (index < 0) throw new ArgumentOutOfRangeException(nameof(index), "index must greater than 0");

            // For index 2, subnet S and ring R, the line reads var AutoConfigMrpCommandItem2  =
            // autoConfigMrpCommand.AddAutoConfigMrpCommandItem(S,R); with two spaces before the
            // equals sign.
            streamWriter.WriteLine(string.Format("var AutoConfigMrpCommandItem{0} {1}", index, MacroText));
        }
        #endregion

        #region Internal stuff

        /// <summary>
        /// The names are inserted verbatim, without quotes.
        /// </summary>
        protected internal string MacroText
        { get { return " = autoConfigMrpCommand.AddAutoConfigMrpCommandItem(" + SubnetName + "," + ConfiguredMrpRingName + ");"; } }

        #endregion
    }
}
