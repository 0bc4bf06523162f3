using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockInterface._MemberAccess
{
    /// <summary>
    /// Parameter class for the paste member method <see cref="IRootContainer.PasteMember"/>.
    /// </summary>
    [PublicUse]
    public class PasteData
    {
        /// <summary>
        /// Additional language specific type information are pasted together with member.
        /// </summary>
        public string AdditionalTypeInfo { get; set; }

        /// <summary>
        /// Constants parameters are pasted together with member.
        /// </summary>
        public IDictionary<string, string> Constants { get; set; }

        /// <summary>
        /// Paste operation tries to assign the value of this ID.
        /// This value is the member ID of the blocks interface. This member ID is used to assign the
        /// atomic attributes, e.g. Symbol that are member-id registry dependent.
        /// </summary>
        public object ProposedMemberID { get; set; }

        /// <summary>
        /// Paste operation tries to apply the value of this ID to an underlying domain member.
        /// This ID is the member ID used in the M-file. More precisely this ID identified variables
        /// inside the M-file.
        /// </summary>
        public uint ProposedLocalID { get; set; }

        /// <summary>
        /// Paste operation tries to modify the interface of the given block.
        /// </summary>
        public System.Guid BlockId { get; set; }
    }

}
