using System;
using System.Diagnostics;

using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// a lightweight object to access the plclibrary infos of an element
    /// it may support accessing the infos for locally stored elements only for now
    /// </summary>
    [DebuggerDisplay("PlcLibrary={DisplayName,nq} V{Version,nq}  VersionId={VersionGuid}")]
    sealed class PlcLibraryInfo : VelvoTroLibraryInfo
    {
        private readonly ICoreObject m_CoreObject;
        private ICoreObject m_LibElementRootPart;

        /// <summary>
        /// Creates a PlcLibraryInfo instance for the given instance or old library element block.
        /// Returns null if the element is not a plclibrary element.
        /// </summary>
        /// <returns>plclibrary info for the given element or null</returns>
        public static PlcLibraryInfo Create(ICoreObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            // DBs in external state have references to the library, but should not induce an instance element
            // example DB based on FB-Library, reference to UDT-Library
            if (block.IsDataBlockData())
            {
                return null;
            }

            return CreateAlways(block);
        }

        /// <summary>
        /// Creates a PlcLibraryInfo instance for the given IDB externalized library element block.
        /// </summary>
        /// <returns>plclibrary info for the given element</returns>

        public static PlcLibraryInfo CreateForIDB(ICoreObject block)
        {
            // Skips the data-block check in Create, so an instance DB that is externalized from a
            // library still yields info when it has a type id.
            return CreateAlways(block);
        }

        private static PlcLibraryInfo CreateAlways(ICoreObject block)
        {
            // Null attribute set means the object cannot carry library type data, so it is not
            // treated as a library element.
            var da = block.TryGetAttributeSet<ICoreTypeObjectAttributes>();
            if (da == null)
            {
                return null;
            }

            var typeId = da.TypeObjectId;
            // An empty type id marks a block that is not linked to a library type; no info object
            // is created for it.
            if (typeId != Guid.Empty)
            {
                return new PlcLibraryInfo(block, new PlcLibElementTypeId(typeId), new PlcLibElementVersionId(da.VersionId));
            }

            return null;
        }

        private Siemens.Automation.ObjectFrame.ICoreObject LibraryRootPart
        {
            get
            {
            // NOTE: this assumes that the library root part is the first (and only) target of the uses part relation
            //       the current domain model currently does not guarantee this
                if (m_LibElementRootPart != null)
                {
                    return m_LibElementRootPart;
                }

                // For data blocks the library root is reached through the user root part and its
                // first used part, not through the library root lookup.
                if (m_CoreObject.IsDataBlockData())
                {
                    var udtRootObj = Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.GetUserRootPart(m_CoreObject);

                    return m_LibElementRootPart = udtRootObj?.GetFirstLinkedObject(InterfaceVersionRootData.UsedParts);
                }

                return m_LibElementRootPart = Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.GetLibraryRootPart(m_CoreObject);

            }
        }

        private PlcLibraryInfo(ICoreObject block, PlcLibElementTypeId typeGuid, PlcLibElementVersionId versionGuid)
        {
            m_CoreObject = block;
            this.VersionGuid = versionGuid;
            this.TypeGuid = typeGuid;
        }

        public PlcLibElementTypeId TypeGuid
        {
            get;
        }
        public PlcLibElementVersionId VersionGuid
        {
            get;
        }
        public string PartName
        {
            get
            {
                return m_CoreObject.GetAttributeSet<IGeneralBlockSourceData>().OriginalPartName;
            }
        }
        public int OriginalPartNumber
        {
            get { return this.RId.BlockNumber; }
        }

        public RId2 RId
        {
            get
            {
                ICoreObject part = this.LibraryRootPart;
                // Without a library root part the id is built from the block's own type and
                // number, so OriginalPartNumber still works for local blocks.
                if (part == null)
                {
                    var sd = m_CoreObject.GetAttributeSet<IGeneralBlockSourceData>();
                    // Number is cast to ushort, so values above 65535 are truncated.
                    return new RId2(sd.BlockType, 0, (ushort)sd.Number, false, true, 0);
                }

                return new RId2(Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.GetRootData(part).BlockRID);
            }
        }

        public string DisplayName
        {
            // Assumes a library root part exists; no null check is made here, unlike RId.
            get { return Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.GetRootData(this.LibraryRootPart).BlockName; }
        }

        public Version Version
        {
            get { return new Version(Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.GetVersionOfLibraryRootPart(LibraryRootPart)); }
        }

        bool VelvoTroLibraryInfo.IsFwElement
        {
            get
            {
                var blockType = m_CoreObject.GetBlockType();
                return blockType == BlockClass.Fb
                    || blockType == BlockClass.Tb
                    || blockType == BlockClass.OB_IEC;
            }
        }

        VelvoTroLibElementInstanciateInfo VelvoTroLibraryInfo.InstanceInfo
        {
            get
            {
                var block = IecplUtilities.GetIECPLObject(m_CoreObject);

                // Functions have no instances, so no instantiation info is returned for them.
                if (block.Blocktype.IsFunction())
                {
                    return null;
                }

                // Instantiation info is delegated to the library object found for this block.
                return LookupByLibObject.Lookup(block).InstanceInfo;
            }
        }
    }
}
