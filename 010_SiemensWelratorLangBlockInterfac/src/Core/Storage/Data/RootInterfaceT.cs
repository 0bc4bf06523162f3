using System;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data
{
    /// <summary>
    /// Stores information about the Interface of a block.
    /// </summary>
    internal sealed class RootInterfaceT
    {
        /// <summary>
        /// Construct a new RootInterfaceT
        /// </summary>
        public RootInterfaceT()
        {
            // A new interface starts with these error flags set; they are expected to be cleared
            // once validation has run.
            MemberFlags = MemberFlags.DuplicateName
                | MemberFlags.InvalidDatablockName
                | MemberFlags.InvalidLocalName
                | MemberFlags.InvalidType;
        }


        /// <summary>
        /// The helper structure for the general library information
        /// </summary>
        public GeneralAttributesT LibraryInfo { get; set; }

        /// <summary>
        /// All Retain R_IDs of a block
        /// </summary>
        public RIdSlots StructRIdSlots { get; set; }

        /// <summary>
        /// The Interface guid
        /// </summary>
        public Guid InterfaceGuid { get; set; }

        /// <summary>
        /// Summed up extension memory data of all UDTs
        /// </summary>
        public ExtensionMemoryData ExtensionMemory { get; set; }

        /// <summary>
        /// Error cache for interface errors, example: DuplicateName.
        /// </summary>
        public MemberFlags MemberFlags { get; set; }
    }
}
