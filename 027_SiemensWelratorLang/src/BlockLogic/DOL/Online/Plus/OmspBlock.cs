using System;
using System.Collections.Generic;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// The omsp block, as its users build and read it: a block of a device as the OMS+ factory read it (its
    /// object in the client session, its header, timestamps and compressed parts, its initial and actual values),
    /// handed to the online blocks, which copy it into their attribute sets.
    /// </summary>
    public class OmspBlock
    {
        /// <summary>
        /// A block read by the factory under the object's RID; the entity info of the device's content, where known.
        /// </summary>
        internal OmspBlock(OMSpFactory omspFactory, Rid rid, VelvoTroEntityInfo plcEntityInfo)
        {
            OmspFactory = omspFactory;
            OmsObjectProxyRid = rid;
            PlcEntityInfo = plcEntityInfo;
        }

        /// <summary>
        /// A block for the guarded object of the session: it keeps the object's RID, so the block stays valid after the
        /// guard and the object are released.
        /// </summary>
        internal OmspBlock(OMSpFactory omspFactory, GuardedObject guardedBlock, VelvoTroEntityInfo plcEntityInfo)
            : this(omspFactory, guardedBlock.ObjectGuarded.RID, plcEntityInfo)
        {
        }

        /// <summary>
        /// A block as the PLC content of the factory's device describes it: the header its block entity holds (rid,
        /// name and number, block type and language, time stamps, work memory, library origin); null for an entity
        /// without a block header or rid.
        /// </summary>
        internal static OmspBlock CreateOmspBlock(OMSpFactory omspFactory, VelvoTroEntityInfo plcEntity)
        {
            var blockEntity = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.PlcContentFactory.GetEntityProvider<Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.PlcEntityBlock>(plcEntity);
            var rid = blockEntity?.Rid as EntityInstanceRid;
            if (rid == null)
            {
                return null;
            }

            return new OmspBlock(omspFactory, new Rid((uint)rid), plcEntity)
            {
                Name = blockEntity.Name,
                Number = blockEntity.Number,
                Type = blockEntity.BlockType,
                Language = blockEntity.ProgrammingLanguage,
                HasNamespace = blockEntity.HasNamespace,
                UnLinked = blockEntity.Unlinked,
                DerivedFromSystemLibrary = blockEntity.OriginateFromSystemLibrary,
                DerivedFromUserLibrary = blockEntity.IsUserLibraryType,
                LastModified = blockEntity.LastModified,
                LastUserModified = blockEntity.LastUserModified,
                CodeModified = blockEntity.CodeModified,
                InterfaceModified = blockEntity.InterfaceModified,
                StructureModified = blockEntity.StructureModified,
                WorkMemoryLength = blockEntity.WorkMemoryLength
            };
        }

        /// <summary>The factory (and its client session) that read the block.</summary>
        internal OMSpFactory OmspFactory { get; }

        /// <summary>The block's object in the client session.</summary>
        public Rid OmsObjectProxyRid { get; }

        /// <summary>Whether the block stands for an object of the session (its RID is set).</summary>
        public bool Valid => OmsObjectProxyRid != null && OmsObjectProxyRid.RID != 0;

        public VelvoTroEntityInfo PlcEntityInfo { get; set; }

        public string Name { get; set; }

        public int Number { get; set; }

        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass Type { get; set; }

        public Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage Language { get; set; }

        /// <summary>Whether the block's name is qualified by a namespace.</summary>
        public bool HasNamespace { get; set; }

        public bool IsReadOnly { get; set; }

        public bool Retentive { get; set; }

        public bool UnLinked { get; set; }

        public bool ApplicationCreated { get; set; }

        /// <summary>Whether the block's object stands in the session's proxy (it was read from the device).</summary>
        public bool ExistsInProxy { get; set; }

        public bool DerivedFromSystemLibrary { get; set; }

        public bool DerivedFromUserLibrary { get; set; }

        public bool InitialValuesChanged { get; set; }

        public DateTime LastModified { get; set; }

        public DateTime LastUserModified { get; set; }

        public DateTime CodeModified { get; set; }

        public DateTime InterfaceModified { get; set; }

        public DateTime ParameterModified { get; set; }

        public DateTime StructureModified { get; set; }

        public long LoadMemoryLength { get; set; }

        public long WorkMemoryLength { get; set; }

        /// <summary>The know-how protection of the block, as the device keeps it.</summary>
        public int KnowHowProtectedMode { get; set; }

        public string KnowHowProtectedPassword { get; set; }

        public Siemens.Welrator.Lang.Model.Blocks.BindingMode CopyProtectionBindingMode { get; set; }

        public string CopyProtectionSerial { get; set; }

        public int LocalErrorHandling { get; set; }

        /// <summary>The process image partition of an organization block.</summary>
        public uint PIP { get; set; }

        public List<uint> SyncCycleObAllowedPIP { get; set; } = new List<uint>();

        public uint SyncCycleObCACF { get; set; }

        public uint[] HWEvents { get; set; }

        /// <summary>The software event of an organization block (its object in the session).</summary>
        public Siemens.Automation.OMSPlus.Managed.Object SWEvent { get; set; }

        public byte[] IdentES { get; set; }

        /// <summary>The block's PLC element types and their attribute instances (null where none were read).</summary>
        public PlcElementTypeMap PlcElementTypeMap { get; set; }

        public byte[] TypeInfo { get; set; }

        public byte[] InterfaceDescription { get; set; }

        public byte[] IntRefData { get; set; }

        public byte[] CompilerSettings { get; set; }

        public byte[] DebugInfo { get; set; }

        public byte[] AdditionalMAC { get; set; }

        /// <summary>The hash of the block's IFR parts as the device keeps it (empty where it keeps none).</summary>
        public byte[] IfrHash { get; set; } = new byte[0];

        public List<byte[]> BodyDescription { get; set; }

        public List<byte[]> XrefInfo { get; set; }

        public List<byte[]> LineComments { get; set; }

        public List<byte[]> NetworkComments { get; set; }

        public List<byte[]> NetworkTitles { get; set; }

        /// <summary>The block's comment in each language (by language id).</summary>
        public Dictionary<int, string> Comment { get; set; }

        /// <summary>The block's title in each language (by language id).</summary>
        public Dictionary<int, string> Title { get; set; }

        public byte[] RetainBufferInitial { get; set; }

        public byte[] VolatileBufferInitial { get; set; }

        public byte[] ClassicBufferInitial { get; set; }

        public byte[] RetainBufferActual { get; set; }

        public byte[] VolatileBufferActual { get; set; }

        public byte[] ClassicBufferActual { get; set; }

        /// <summary>The binaries uploaded for the device, its simulation and its virtual device.</summary>
        public MultiBinaryUploadHandling MultiBinaryUploadHandling { get; set; }

        /// <summary>The type the block is browsed as, read from its type info.</summary>
        public bool GetBrowsableType(ICompilerDescriptionService compilerDescriptionService, out string subType, out Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology technology)
        {
            return OmsPlusBlockUtilitiesLoad.GetBrowsableType(this, compilerDescriptionService, out subType, out technology);
        }

        public bool GetCompatibilityVersionFromTypeInfo(out string compatibilityVersion)
        {
            return OmsPlusBlockUtilitiesLoad.GetCompatibilityVersionFromTypeInfo(this, out compatibilityVersion);
        }
    }
}
