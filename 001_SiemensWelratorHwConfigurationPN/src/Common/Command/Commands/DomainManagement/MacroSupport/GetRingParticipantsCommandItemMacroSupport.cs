/*
 * Holds the subnet and ring names for one ring participants query item. Writes the macro line that
 * adds that item to the getRingsAndParticipantsCommand variable.
 */
using System;
using System.IO;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.MacroSupport
{
    /// <summary>
    /// Macrosupport for a GetRingParticipantsCommandItem.
    /// </summary>
    internal class GetRingParticipantsCommandItemMacroSupport : IGetRingParticipantsCommandItemMacroSupport
    {
        public GetRingParticipantsCommandItemMacroSupport(string subnetName, string mrpRingName)
        {
            // Both names must be non-null at construction; the public setters are not checked.
            SubnetName = subnetName ?? throw new System.ArgumentNullException(nameof(subnetName));
            MrpRingName = mrpRingName ?? throw new System.ArgumentNullException(nameof(mrpRingName));
        }

        #region IGetRingParticipantsCommandItemMacroSupport Members

        public string SubnetName { get; set; }
        public string MrpRingName { get; set; }
        #endregion

        #region ICommandMacroItemSupport Members

        public void CreateMacro(int index, StreamWriter streamWriter)
        {
            if (streamWriter == null) throw new ArgumentNullException(nameof(streamWriter));
            // Only negative indexes throw; the first item of the command gets index 0.
            if (index < 0) throw new ArgumentOutOfRangeException(nameof(index), "index must greater than 0");

            // Index 1 with subnet S and ring R writes var GetRingParticipantsCommandItem1  =
            // getRingsAndParticipantsCommand.AddGetRingParticipantsCommandItem(S,R);
            streamWriter.WriteLine(string.Format("var GetRingParticipantsCommandItem{0} {1}", index, MacroText));
        }
        #endregion

        #region Internal stuff

        /// <summary>
        /// The names go in verbatim and unquoted, in the same subnet-then-ring order that
        /// AddGetRingParticipantsCommandItem takes.
        /// </summary>
        protected internal string MacroText
        { get { return " = getRingsAndParticipantsCommand.AddGetRingParticipantsCommandItem(" + SubnetName + "," + MrpRingName + ");"; } }

        #endregion
    }
}
