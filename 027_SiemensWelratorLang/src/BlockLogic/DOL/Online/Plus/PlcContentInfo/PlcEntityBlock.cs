/*
 * Builds and wraps the header description of a single PLC block, such as type, number, name,
 * timestamps and language, for the entity loader. Every provider call (ProviderId and the two XML
 * read/write methods) is forwarded to the wrapped provider, and every block property reads and
 * writes straight through to the wrapped block entity, so this class keeps no values of its own.
 * CreateInstance checks that the object is a code block, data block or user type. It then asks
 * PlcBlockHeaderProviderFactory for a fresh header entity and copies the block's attributes into
 * it. The IEC PL block, its internal interface and the DB-only fields are each copied only when
 * present.
 */
using System;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Load.DOL.Plus;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Online.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
using Siemens.Welrator.Lang.ProgUnit.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.PlcLanguages.Online.Model;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.OnlineAccess.OnlineInterface.DeviceItemStateInfo;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockLogic.DataTimestamp;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
   /// <summary>
   /// Descriptions of block itself such as type, number, etc,.
   /// </summary>
   internal class PlcEntityBlock : VelvoTroEntityProvider<XElement>
   {
      /// <summary>
      /// Target of the XML read/write and ProviderId calls. In both shown creation paths this is
      /// the same header object as m_BlockEntity, seen through its provider interface.
      /// </summary>
      private readonly VelvoTroEntityProvider<XElement> m_Provider;
      /// <summary>
      /// Backing store for all block properties below. Because it is the same object as m_Provider
      /// in the shown creation paths, values set through these properties live in the object that
      /// later handles XML reads and writes.
      /// </summary>
      private readonly VelvoTroBlockEntity m_BlockEntity;

      /// <summary>
      /// Both references are required; a null argument throws ArgumentNullException before either
      /// field is stored.
      /// </summary>
      public PlcEntityBlock(VelvoTroBlockEntity blockEntity, VelvoTroEntityProvider<XElement> provider)
      {
         if (provider == null)
            throw new ArgumentNullException("provider");
         if (blockEntity == null)
            throw new ArgumentNullException("blockEntity");

         m_Provider = provider;
         m_BlockEntity = blockEntity;
      }

      #region VelvoTroEntityProvider Members

      /// <summary>
      /// The id is the wrapped provider's, so this wrapper is found under the same id as the header
      /// provider it wraps.
      /// </summary>
      public string ProviderId
      { get { return m_Provider.ProviderId; } }

      public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
      {
         return m_Provider.WriteDestinationData(plcEntity, destinationData);
      }

      public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
      {
         return m_Provider.ReadDestinationData(plcEntity, destinationData);
      }

      #endregion

      #region VelvoTroBlockEntity Members & Properties

      /// <summary>
      /// Identity fields have internal setters, so only assembly code such as CreateInstance can
      /// fill them, while the timestamp properties below are publicly settable.
      /// </summary>
      public EntityInstanceId Rid
      {
         get { return this.m_BlockEntity.Rid; }
         internal set { this.m_BlockEntity.Rid = value; }
      }

      public string Name
      {
         get { return this.m_BlockEntity.Name; }
         internal set { this.m_BlockEntity.Name = value; }
      }

      public bool HasNamespace
      {
         get { return this.m_BlockEntity.HasNamespace; }
         internal set { this.m_BlockEntity.HasNamespace = value; }
      }

      /// <summary>
      /// CreateInstance fills this from the block's LoadRelevantModified stamp, not from a general
      /// modification time.
      /// </summary>
      public DateTime LastModified
      {
         get { return this.m_BlockEntity.LastModified; }
         set { this.m_BlockEntity.LastModified = value; }
      }

      /// <summary>
      /// Not assigned by CreateInstance, so it keeps whatever value the header entity was created
      /// with.
      /// </summary>
      public DateTime LastUserModified
      {
         get { return this.m_BlockEntity.LastUserModified; }
         set { this.m_BlockEntity.LastUserModified = value; }
      }

      public DateTime CodeModified
      {
         get { return this.m_BlockEntity.CodeModified; }
         set { this.m_BlockEntity.CodeModified = value; }
      }

      public DateTime InterfaceModified
      {
         get { return this.m_BlockEntity.InterfaceModified; }
         set { this.m_BlockEntity.InterfaceModified = value; }
      }

      public DateTime StructureModified
      {
         get { return this.m_BlockEntity.StructureModified; }
         set { this.m_BlockEntity.StructureModified = value; }
      }

      public BlockClass BlockType
      {
         get { return this.m_BlockEntity.BlockType; }
         internal set { this.m_BlockEntity.BlockType = value; }
      }

      internal ProgrammingLanguage ProgrammingLanguage
      {
         get { return this.m_BlockEntity.ProgrammingLanguage; }
         set { this.m_BlockEntity.ProgrammingLanguage = value; }
      }

      internal string SubType
      {
         get { return this.m_BlockEntity.SubType; }
         set { this.m_BlockEntity.SubType = value; }
      }

      internal Version CompatibilityVersion
      {
         get { return this.m_BlockEntity.CompatibilityVersion; }
         set { this.m_BlockEntity.CompatibilityVersion = value; }
      }

      public int Number
      {
         get { return this.m_BlockEntity.Number; }
         internal set { this.m_BlockEntity.Number = value; }
      }

      internal long WorkMemoryLength
      {
         get { return this.m_BlockEntity.WorkMemoryLength; }
         set { this.m_BlockEntity.WorkMemoryLength = value; }
      }

      internal bool Unlinked
      {
         get { return this.m_BlockEntity.Unlinked; }
         set { this.m_BlockEntity.Unlinked = value; }
      }

      internal ProtectionMode KnowHowProtectionMode
      {
         get { return this.m_BlockEntity.KnowHowProtectionMode; }
         set { this.m_BlockEntity.KnowHowProtectionMode = value; }
      }

      internal bool OriginateFromSystemLibrary
      {
         get { return this.m_BlockEntity.OriginateFromSystemLibrary; }
         set { this.m_BlockEntity.OriginateFromSystemLibrary = value; }
      }

      internal bool IsUserLibraryType
      {
         get { return this.m_BlockEntity.IsUserLibraryType; }
         set { this.m_BlockEntity.IsUserLibraryType = value; }
      }

      internal byte SystemFolderId
      {
         get { return this.m_BlockEntity.SystemFolderId; }
         set { this.m_BlockEntity.SystemFolderId = value; }
      }

      internal EntityInstanceRid DbDescriptionRid
      {
         get { return this.m_BlockEntity.DbDescriptionRid; }
         set { this.m_BlockEntity.DbDescriptionRid = value; }
      }

      internal bool LowLatency
      {
         get { return this.m_BlockEntity.LowLatency; }
         set { this.m_BlockEntity.LowLatency = value; }
      }

      internal bool ClassicRetain
      {
         get { return this.m_BlockEntity.ClassicRetain; }
         set { this.m_BlockEntity.ClassicRetain = value; }
      }

      internal Guid ForceDownloadWithReInitID
      {
         get { return this.m_BlockEntity.ForceDownloadWithReInitId; }
         set { this.m_BlockEntity.ForceDownloadWithReInitId = value; }
      }

      #endregion

      #region Create Instance

      /// <summary>
      /// Builds a filled block header from a project object; throws ArgumentNullException for a
      /// null object and ArgumentException for anything other than code block, data block or user
      /// type data.
      /// </summary>
      public static PlcEntityBlock CreateInstance(VelvoTroEntityInfo entity, ICoreObject coreObject)
      {
         if (coreObject == null)
            throw new System.ArgumentNullException("coreObject");

         if (!coreObject.IsTypeOf(typeof(CodeBlockData)) && !coreObject.IsTypeOf(typeof(DataBlockData)) && !coreObject.IsTypeOf(typeof(UserTypeData)))
         {
            throw new System.ArgumentException("ICoreObject is no valid SW block.");
         }

         // The "type" element only satisfies the factory's destination argument; the returned
         // object is cast to both interfaces, so a result implementing only one of them throws
         // InvalidCastException.
         var blockhnd = PlcBlockHeaderProviderFactory.Instance.Create<XElement>(entity, new XElement("type"));

         // create block instance
         var blockEntity = (new PlcEntityBlock((VelvoTroBlockEntity)blockhnd, (VelvoTroEntityProvider<XElement>)blockhnd));

         var attributes = coreObject.GetCoreAttributes();
         var ridService = GetRidService(coreObject);

         // The rid comes from the rid service chosen for this particular object and is converted
         // to the entity id form the header stores.
         blockEntity.Rid = ridService.GetBlockRid(coreObject).ToEntityInstanceId();
         blockEntity.Name = attributes.Name;
         blockEntity.KnowHowProtectionMode = attributes.Protection;
         // Zero here means no enclosing system folder was found.
         blockEntity.SystemFolderId = DetermineSystemFolder(coreObject);

         IIECPLObject block = coreObject.GetIECPLObject();

         // Without an IEC PL object only rid, name, protection and system folder are filled; all
         // other fields keep the header entity's initial values.
         if (block != null)
         {
            var nameSpaceEntity = block.GetService<INamespaceEntity>();
            // HasNamespace is only ever switched on here; an empty or missing namespace leaves the
            // initial value untouched.
            if (nameSpaceEntity != null && !string.IsNullOrEmpty(nameSpaceEntity.Namespace))
            {
               blockEntity.HasNamespace = true;
            }

            blockEntity.BlockType = block.Blocktype;
            blockEntity.Number = block.Number;
            blockEntity.SubType = block.Subtype;
            blockEntity.WorkMemoryLength = block.GetWorkMemoryLength();
            // True only for blocks of kind SysLibBlock; every other kind gives false.
            blockEntity.OriginateFromSystemLibrary = block.Kind == BlockKind.SysLibBlock;
            blockEntity.IsUserLibraryType = LibraryTypeHelper.IsUserLibraryType(coreObject);
            // The PLC's compatibility version is converted into a System.Version for the header.
            blockEntity.CompatibilityVersion = ProjectVersionUtil.ToVersion(block.PLC.CompatibilityVersion);
            // Only DB and DBI blocks get a real description rid; other block types get rid 0.
            blockEntity.DbDescriptionRid = GetDbDescriptionRid(block, ridService);

            var timeStamps = block.TimeStamps;

            blockEntity.LastModified = timeStamps.LoadRelevantModified;
            blockEntity.CodeModified = timeStamps.CodeModified;
            blockEntity.InterfaceModified = timeStamps.InterfaceModified;
            blockEntity.StructureModified = timeStamps.StructureModified;

            // Language, link state, low latency and the DB fields need the internal block
            // interface; blocks without it leave these at their initial values.
            var internalBlocktype = block as IBlockInternal;

            if (internalBlocktype != null)
            {
               blockEntity.ProgrammingLanguage = internalBlocktype.Language;
               blockEntity.Unlinked = internalBlocktype.GetBlockAttribute(BlockAttribute.NotLinked);
               // Low latency is derived from whether the block owns a MemoryAllocationCategory0XML
               // resource.
               blockEntity.LowLatency = internalBlocktype.Has(ResourceType.MemoryAllocationCategory0XML);

               // Only plain DB blocks reach this branch; DBI instances skip it even though they
               // receive a description rid.
               if (blockEntity.BlockType == BlockClass.DB)
               {
                  // Inverted flag: a block without the NotRetentive attribute is reported as
                  // ClassicRetain true.
                  blockEntity.ClassicRetain = !internalBlocktype.GetBlockAttribute(BlockAttribute.NotRetentive);
                  // Assumes every internal block of type DB also implements IDataBlockInternal;
                  // otherwise the cast throws InvalidCastException.
                  blockEntity.ForceDownloadWithReInitID = ((IDataBlockInternal)internalBlocktype).ForceDownloadWithReInitID;
               }
            }
         }

         return blockEntity;
      }

      /// <summary>
      /// Determine the id of the system folder in which the block is stored.
      /// </summary>
      /// <param name="block">PLC block</param>
      /// <returns>System folder id</returns>
      private static byte DetermineSystemFolder(ICoreObject block)
      {
         // Stays 0 when the folder service is not an identifier or no ancestor has a folder id.
         byte systemFolderId = 0;

         var service = block.GetCommonService<IIECPLSystemfolderService>();

         // The lookup runs only if the common folder service also implements
         // IIECPLSystemfolderIdentifier.
         if (service is IIECPLSystemfolderIdentifier)
         {
            ICoreObject parent = block.GetParent();

            // Walks up from the block's parent and stops at the first non-zero id or at the root.
            // Example: block in folder A inside folder B; GetFolderId(A) returns 0, so B is tried
            // next, and if B returns 5 the result is 5.
            while ((systemFolderId = ((IIECPLSystemfolderIdentifier)service).GetFolderId(parent)) == 0 && parent.GetParent() != null)
            {
               parent = parent.GetParent();
            }
         }

         return systemFolderId;
      }

      private static IRidService GetRidService(ICoreObject coreObject)
      {
         // A new RidServiceFactory is created per call; the service it returns depends on the
         // given object.
         return (new RidServiceFactory()).GetRidService(coreObject);
      }

      #endregion

      #region Private Helper Methods

      private static EntityInstanceRid GetDbDescriptionRid(IIECPLObject iecplObject, IRidService ridService)
      {
         EntityInstanceRid dbDescriptionRid;
         ulong offline;

         // DB and DBI blocks take their description rid from the rid service's DB substitute rid;
         // the offline value it also returns is not used.
         if (iecplObject.Blocktype == BlockClass.DB || iecplObject.Blocktype == BlockClass.DBI)
         {
            dbDescriptionRid = (EntityInstanceRid)ridService.GetDbSubstituteRid(iecplObject.CoreObject, out offline).ToEntityInstanceId();
            // When the service yields a zero rid, a rid is built from the block itself with fixed
            // arguments 0 and false and used instead.
            if ((uint)dbDescriptionRid == 0)
            {
               var substituteRid = (uint)RIdCreationHelper.CreateRidFromBlock(iecplObject, 0, false);
               dbDescriptionRid = new EntityInstanceRid(new Rid(substituteRid).RID);
            }
         }
         else
         {
            // Non-DB blocks carry rid 0 as their description rid.
            dbDescriptionRid = new EntityInstanceRid(0);
         }

         return dbDescriptionRid;
      }

      #endregion
   }
}
