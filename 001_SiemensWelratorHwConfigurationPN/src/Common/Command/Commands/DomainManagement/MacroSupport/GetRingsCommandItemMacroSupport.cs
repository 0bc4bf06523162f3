/*
 * Stores a subnet name and writes the macro line that adds a rings query item for that subnet to
 * getRingsAndParticipantsCommand.
 */
using System;
using System.IO;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.MacroSupport
{
    /// <summary>
    /// Macrosupport for a GetRingsCommandItem.
    /// </summary>
    internal class GetRingsCommandItemMacroSupport : IGetRingsCommandItemMacroSupport
    {
        public GetRingsCommandItemMacroSupport(string subnetName)
        {
            // A null name throws here, but the setter allows later replacement without checks.
            SubnetName = subnetName ?? throw new System.ArgumentNullException(nameof(subnetName));
        }

        #region IGetRingsCommandItemMacroSupport Members

        public string SubnetName { get; set; }

        #endregion

        #region ICommandMacroItemSupport Members

        public void CreateMacro(int index, StreamWriter streamWriter)
        {
            if (streamWriter == null) throw new ArgumentNullException(nameof(streamWriter));
            // Only negative indexes throw; index 0 is valid.
            if (index < 0) throw new ArgumentOutOfRangeException(nameof(index), "index must greater than 0");

            // Index 0 with subnet S writes var GetRingsCommandItem0  =
            // getRingsAndParticipantsCommand.AddGetRingsCommandItem(S); where the index is the
            // item's position in the command.
            streamWriter.WriteLine(string.Format("var GetRingsCommandItem{0} {1}", index, MacroText));
        }

        #endregion

        #region Internal stuff

        protected internal string MacroText { get { return " = getRingsAndParticipantsCommand.AddGetRingsCommandItem(" + SubnetName + ");"; } }

        #endregion
    }
}
