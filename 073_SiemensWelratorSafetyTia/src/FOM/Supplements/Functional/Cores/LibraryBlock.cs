/*
 * Exposes a block's library identity (version, type and library GUIDs, and a display name) by
 * looking up its library element in the owning PLC's library. The element is cached and reused
 * until the block's current library version GUID no longer matches the cached element's, which
 * forces a fresh lookup. A lookup that finds nothing throws instead of returning null.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.Basics;

using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Tia.Flx.Forcing;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores {
    internal class LibraryBlock : BlockExtension, ILibraryBlock, ILibraryBlockInternal {
        VelvoTroLibElement m_PlcLibElement;
        internal LibraryBlock(IOfflineBlockBase offlineBlockBase, IAdditionalsFactory additionalsFactory) : base(offlineBlockBase, additionalsFactory) {
        }
        /// <summary>
        /// Both GUID properties read through PlcLibElement, so they can trigger a lookup or throw.
        /// </summary>
        public Guid VersionGuid => (Guid)((VelvoTroLibraryInfo) PlcLibElement).VersionGuid;
        public Guid TypeGuid => (Guid)((VelvoTroLibraryInfo) PlcLibElement).TypeGuid;
        public bool IsPlcLibElement => GetIecplBlock().Kind == Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.PlcLibElement;

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        public Guid LibraryGuid => (Guid)PlcLibElement.InstructionGroupId;

        /// <summary>
        /// Falls back to the block's own name when it carries no library info.
        /// </summary>
        public string InstructionName => GetIecplBlock()?.PlcLibraryInfo == null ? Block.Name : GetIecplBlock().PlcLibraryInfo.DisplayName;
        public string UniqueLibraryPartName => this.InstructionName;

        [SuppressMessage("ReSharper", "ExceptionNotDocumented")]
        public VelvoTroLibElement PlcLibElement {
            get {
                // The cache is only trusted while the version still matches.
                if (m_PlcLibElement != null && !PlcLibElementRequiresRevalidation()) return m_PlcLibElement;

                var iecplBlock = GetIecplBlock();

                // A null block yields a null element, which ends in the exception below.
                m_PlcLibElement = iecplBlock?.PLC.PlcLibrary.LookupInLibrary(new LookupByLibObject(iecplBlock), null);

                if (m_PlcLibElement == null)
                    throw new InvalidOperationException("No Library Element found for Block (" + iecplBlock?.Name + ")");

                return m_PlcLibElement;
            }
        }

        bool PlcLibElementRequiresRevalidation() {
            PlcLibElementVersionId versionGuid = m_PlcLibElement.VersionGuid;

            // Any mismatch, including absent library info, makes the caller look the element up
            // again.
            return !versionGuid.Equals(GetIecplBlock().PlcLibraryInfo?.VersionGuid);
        }

        IBlock GetIecplBlock() {
            return ((IHasIecplBlock)this).Block;
        }
    }
}
