/*
 * Holds the header of one block of a device's PLC content as plain settable properties, with no
 * checks and no links between them. Whoever fills it sets each value; a property not set keeps its
 * type's default (null for the strings, ids and version, DateTime.MinValue for the stamps, zero or
 * false otherwise).
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal
{
    /// <summary>
    /// The header of one block as the PLC content of a device describes it: identity, name and number, block type and language, time stamps, memory use, protection and library origin.
    /// </summary>
    public class VelvoTroBlockEntity
    {
        /// <summary>
        /// Typed as the abstract EntityInstanceId, so it takes any kind of entity id, not only an
        /// EntityInstanceRid.
        /// </summary>
        public EntityInstanceId Rid { get; set; }

        public string Name { get; set; }

        public bool HasNamespace { get; set; }

        public DateTime LastModified { get; set; }

        public DateTime LastUserModified { get; set; }

        public DateTime CodeModified { get; set; }

        public DateTime InterfaceModified { get; set; }

        public DateTime StructureModified { get; set; }

        public BlockClass BlockType { get; set; }

        public ProgrammingLanguage ProgrammingLanguage { get; set; }

        public string SubType { get; set; }

        public Version CompatibilityVersion { get; set; }

        public int Number { get; set; }

        public long WorkMemoryLength { get; set; }

        public bool Unlinked { get; set; }

        public ProtectionMode KnowHowProtectionMode { get; set; }

        public bool OriginateFromSystemLibrary { get; set; }

        public bool IsUserLibraryType { get; set; }

        public byte SystemFolderId { get; set; }

        /// <summary>
        /// Unlike Rid, this is always an EntityInstanceRid, or null while no description is set.
        /// </summary>
        public EntityInstanceRid DbDescriptionRid { get; set; }

        public bool LowLatency { get; set; }

        public bool ClassicRetain { get; set; }

        /// <summary>
        /// Guid.Empty until set.
        /// </summary>
        public Guid ForceDownloadWithReInitId { get; set; }
    }
}
