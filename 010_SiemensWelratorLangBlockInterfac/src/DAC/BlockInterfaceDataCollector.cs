using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DACPrivate;
using Siemens.Welrator.Lang.BlockInterface.IO.Data.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Core.Support;
using Siemens.Welrator.Lang.TisServer;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using AlarmData = Siemens.Welrator.AlarmServices.Interfaces.Alarms.AlarmData;

namespace Siemens.Welrator.Lang.BlockInterface.DAC
{
    /// <summary>
    /// Collects the block interface information of sub elements of a block interface to provide them 
    /// to another type system (OMS in this case).
    /// </summary>
    class BlockInterfaceDataCollector : IBlockInterfaceDataCollector
    {
        /// <summary>
        /// Every collected entity goes to this receiver; its ContainsEntity check is what stops a
        /// type from being collected twice.
        /// </summary>
        readonly IBlockInterfaceDataReceiver m_DataReceiver;

        public BlockInterfaceDataCollector(IBlockInterfaceDataReceiver dataReceiver)
        {
            m_DataReceiver = dataReceiver ?? throw new ArgumentNullException("dataReceiver");
        }

        /// <summary>
        /// Collects the information of a block interface via a private interface instead of the public inteface. 
        /// </summary>
        public void Collect(IBLBlockInterface blockInterface)
        {
            // The cast needs the passed interface to also implement IDeclaration; any other
            // implementation throws InvalidCastException here.
            var declaration = (IDeclaration)blockInterface;
            // Offsets are needed for the value and part data collected below, so collecting is
            // refused for a declaration without them.
            if (!declaration.HasOffsets)
            {
                throw new ArgumentException("Entity does not have offsets. Collect the block interface data only if the block is error-free!", "blBlockInterface");
            }

            // instance data block (no xml data) 
            if (declaration.IsInstanceDB)
            {
                // An instance DB has no part data of its own; its source block is collected first
                // and the instance entity then refers to it by name.
                AddInstanceBlockTypeToProvider(declaration);
                return;
            }

            AddTypeToProvider(declaration.RootPart);
        }

        // ---------------------------  instance data block handling area  ---------------------------

        private void AddInstanceBlockTypeToProvider(IDeclaration declaration)
        {
            string typeName = declaration.FullyQualifiedName;
            // Already-known types end the recursion here, so shared and repeated references are
            // added only once and cycles through ContainsEntity stop.
            if (m_DataReceiver.ContainsEntity(typeName))
            {
                return;
            }

            // add source data block to provider
            string sourceBlockName = AddSourceBlockToProviderAndGetName(declaration);

            // add DataBlock (inst) to provider
            BlockData blockData = GetBlockData(declaration, sourceBlockName);
            // Read access only: collecting must not open the value part for writing.
            byte[] valueData = GetValueData(declaration.ValueAccess.GetPart(createIfNotExists: false));
            IList<AlarmData> alarmData = CollectAlarmData(declaration);

            // Instance entities carry block, value and alarm data only; part, sub-part and
            // external-type slots stay null.
            var entityData = new EntityData(blockData, null, null, valueData, alarmData, null);
            m_DataReceiver.AddData(typeName, entityData);
        }

        /// <summary>
        /// Alarm reduction counters are stored as declaration attributes. This data has to be translated to a separate structure
        /// which is to be stored at block level in OMS.
        /// </summary>
        private IList<AlarmData> CollectAlarmData(IDeclaration declaration)
        {
            // Blocks without an alarm synchronizer yield null alarm data rather than an empty
            // list.
            var alarmSynchronizer = declaration.StorageManager.GetAlarmSynchronizer();
            if (alarmSynchronizer == null)
            {
                return null;
            }
            return alarmSynchronizer.CollectPlusAlarmData();
        }

        private string AddSourceBlockToProviderAndGetName(IDeclaration declaration)
        {
            // The declaration's block logic object must be an IDataBlock with a source object;
            // otherwise this throws.
            IIECPLObject sourceBlock = ((IDataBlock)declaration.BlockLogicObject).SourceObject
                                            ?? throw new ArgumentException("Declaration does not provide SourceBlock!", nameof(declaration));
            IBLBlockInterface blInterface = sourceBlock.BlockInterface;

            // The source block is collected before the instance is added, so the name returned
            // below already exists in the receiver.
            Collect(blInterface);

            return ((IDeclaration)blInterface).FullyQualifiedName;
        }

        // ---------------------------  type handling area  ---------------------------
        /// <summary>
        /// Adds the information of the submitted root part to the block interface data info provider.
        /// </summary>
        /// <param name="rootPart">The root part to add to the provider</param>
        private void AddTypeToProvider(IXmlPartRoot rootPart)
        {
            IDeclaration declaration = rootPart.Declaration;
            if (declaration == null)
            {
                throw new ArgumentException("RootPart does not provide declaration!", nameof(rootPart));
            }

            string typeName = declaration.FullyQualifiedName;
            // Checked before any recursion, but the entity is added only at the end, so a
            // reference cycle back to this type before AddData would be collected again.
            if (m_DataReceiver.ContainsEntity(typeName))
            {
                return;
            }

            // get external interface and value information of sub part
            (IList<ExternalInfo> externalInfo, IList<byte[]> subPartData, byte[] valueData) = GetSubPartData(rootPart);

            // try load value data from ValuesExtensionPartBase
            if (valueData == null)
            {
                // Used only when no sub part delivered value data.
                valueData = TryLoadValueDataFromValueExtensionPart(rootPart);
            }

            // get object to determine whether possible external included task is system or project
            ICoreObject target = declaration.Target;

            // add external included parts (exclude all (UDT/UDTBody)/(UBCG/UBCGBody))
            var externalTypes = new Dictionary<int, string>();
            // Library roots are stored by sub-part index so the receiver can map the empty slot in
            // subPartData to a type name; project roots are collected as entities of their own.
            foreach (ExternalInfo info in externalInfo)
            {
                IXmlPartRoot externalRoot = info.ExternalRoot;

                // Collect only typeNames, if the external root is from syslib (do not collect UBCG bodies!),
                // add <index, typeName> to externalTypes, because index is needed
                if (externalRoot.IsFromLib)
                {
                    string externalTypeName = CollectSystemLibraryBlockBelowTarget(externalRoot, target);
                    // Dictionary.Add throws on a duplicate index; GetSubPartData gives each sub
                    // part a distinct index.
                    externalTypes.Add(info.SubPartIndex, externalTypeName);
                }
                else
                {
                    Collect((IBLBlockInterface)externalRoot.Declaration);
                }
            }

            // add external types
            foreach (IExternalType externalType in rootPart.ExternalTypeReferenceManager.ExternalTypes)
            {
                var externalBlockInterface = (IBLBlockInterface)externalType.SubPart.Declaration;

                Collect(externalBlockInterface);
            }


            // An empty map is sent as null, so receivers see null rather than an empty dictionary
            // when there are no library references.
            externalTypes = externalTypes.Any() ? externalTypes : null;

            // add part
            byte[] partData = GetPartData(rootPart);
            BlockData blockData = GetBlockData(declaration);

            // create and add entity data
            var entityData = new EntityData(blockData, partData, subPartData, valueData, null, externalTypes);
            m_DataReceiver.AddData(typeName, entityData);
        }

        private string CollectSystemLibraryBlockBelowTarget(IXmlPartRoot externalRoot, ICoreObject target)
        {
            ICoreObject partCoreObject = externalRoot.PartCoreObject;
            ICoreObject sysLibObject = GetSystemLibraryBlockBelowTarget(partCoreObject, target);
            // A link whose block is a TRef counts as missing, the same as no linked block for this
            // target.
            if (sysLibObject == null || sysLibObject.IsTRef)
            {
                throw new InvalidOperationException($"missing sys lib block below target: {externalRoot.Name}");
            }
            IDeclaration externalDeclaration = sysLibObject.GetDeclaration();

            Collect((IBLBlockInterface)externalDeclaration);

            // The short Name is stored, not FullyQualifiedName as used for the entity key.
            return externalDeclaration.Name;
        }

        private ICoreObject GetSystemLibraryBlockBelowTarget(ICoreObject partCoreObject, ICoreObject target)
        {
            // The collection is disposed after the search, so the returned object must not depend
            // on it staying open.
            using (ICoreObjectCollection linkedSysLibBlocks = partCoreObject.GetLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks))
            {
                foreach (ICoreObject sysLib in linkedSysLibBlocks)
                {
                    // Reference equality on the target; the first linked block under the same
                    // target wins.
                    if (sysLib.GetTarget() == target)
                    {
                        return sysLib;
                    }
                }
            }
            return null;
        }

        // ---------------------------  side effect free area  ---------------------------

        private static BlockData GetBlockData(IDeclaration declaration, string sourceBlockName = null)
        {
            BlockTypeFamily blockTypeFamily = declaration.BlockTypeFamilyRaw;
            bool symbolicAccessOnly = declaration.SymbolicAccessOnly;
            IXmlPartRoot rootPart = declaration.RootPart;
            bool isFromLib = rootPart.IsFromLib;
            uint rid = GetBlockRid(declaration, isFromLib);
            // The context flag 64 * 1024 (StaticSectionAlign64) is stored as OHC relevance.
            bool oHCRelevant = rootPart.Has(InterfaceContext.StaticSectionAlign64);
            // UDT families get their computed volatile coding size, all others -1.
            int volatileTypeCodingSize = ((declaration.BlockTypeFamily == BlockTypeFamily.UddtType || declaration.BlockTypeFamily == BlockTypeFamily.BrivobexUDT)
                ? CalcUtils.GetVolatileTypeCodingSize(declaration)
                : -1); // must contain something for LOCAL UDT as well!

            IBlockBase blInterface = declaration.BlockLogicObject as IBlockBase;
            // Non-common-interface blocks count as not optimized; otherwise optimized means the
            // StandardLayout attribute is off.
            bool isOptimized = blInterface != null && !blInterface.GetBlockAttribute(BlockAttribute.StandardLayout);

            bool onlyStoreInLoadMemory = declaration.OnlyStoreInLoadMemory();

            var blockData = new BlockData(rid, (byte)blockTypeFamily, symbolicAccessOnly, isFromLib,
                                          sourceBlockName, isOptimized, volatileTypeCodingSize, onlyStoreInLoadMemory, oHCRelevant);
            return blockData;
        }

        private static uint GetBlockRid(IDeclaration declaration, bool isFromSysLib)
        {
            uint rid;
            // Instance DBs and project blocks get a RID created from the block logic object;
            // library blocks reuse the RID stored in their version data.
            if (declaration.IsInstanceDB || !isFromSysLib)
            {
                rid = (uint)RIdCreationHelper.CreateRidFromBlock(declaration.BlockLogicObject);
            }
            else
            {
                rid = declaration.RootPart.VersionData.BlockRID;
            }

            return rid;
        }

        private byte[] GetPartData(IXmlPartBase part)
        {
            // Null and virtual parts yield null, which keeps one list entry per sub part without
            // payload.
            if (part == null || part.IsVirtual)
            {
                return null;
            }
            return GetByteArray(part.PartData.Payload);
        }

        private static byte[] GetByteArray(CoreXmlBlob coreXmlBlob)
        {
            // An empty blob is returned as null, never as a zero-length array.
            if (coreXmlBlob == null || coreXmlBlob.Length == 0)
            {
                return null;
            }

            using (System.IO.Stream xmlStream = coreXmlBlob.GetStream(BlobMode.Read))
            {
                // The array is sized from the stream length, so the stream must report its length;
                // the MemoryStream writes straight into this array.
                byte[] xmlBytes = new byte[xmlStream.Length];
                using (var ms = new System.IO.MemoryStream(xmlBytes))
                {
                    xmlStream.CopyTo(ms);
                    return xmlBytes;
                }
            }
        }

        private class ExternalInfo
        {
            public IXmlPartRoot ExternalRoot { get; }
            public int SubPartIndex { get; }

            public ExternalInfo(IXmlPartRoot externalRoot, int subPartIndex)
            {
                ExternalRoot = externalRoot;
                SubPartIndex = subPartIndex;
            }
        }

        /// <summary>
        /// PartData has one entry per sub part in SubParts order; external-root and value parts
        /// hold null at their index, so indices match ExternalInfo.SubPartIndex.
        /// </summary>
        private (IList<ExternalInfo> ExternalInfo, IList<byte[]> PartData, byte[] ValueData) GetSubPartData(IXmlPartRoot rootPart)
        {
            var subParts = rootPart.SubParts.ToList();

            var partData = new List<byte[]>();
            var externalInfo = new List<ExternalInfo>();
            byte[] valueData = null;

            for (int i = 0; i < subParts.Count; i++)
            {
                IXmlPartBase subPart = subParts[i];

                // external root part handling
                if (subPart is IXmlPartRoot extRootSubPart)
                {
                    externalInfo.Add(new ExternalInfo(extRootSubPart, i));

                    // add empty part data
                    partData.Add(null);
                    continue;
                }

                // value data handling
                if (subPart is ValuesExtensionPartBase valuePart)
                {
                    // If several value parts are present, the last one wins.
                    valueData = GetValueData(valuePart);

                    // add empty part data
                    partData.Add(null);
                    continue;
                }

                // add payload
                byte[] subPartbytes = GetPartData(subPart);
                partData.Add(subPartbytes);
            }

            return (externalInfo, partData, valueData);
        }

        /// <summary>
        /// Try to load value by value extensions part as <see cref="IXmlPartRoot.SubParts"/> doesn't return ValuesExtensionPartBase
        /// eventhough an associated payload is stored in the root object's expando attributes.
        /// </summary>
        private byte[] TryLoadValueDataFromValueExtensionPart(IXmlPartRoot rootPart)
        {
            var valuePart = rootPart.GetExtensionPart<ValuesExtensionPartBase>(false);

            // A value part with no entries yields null instead of an empty payload.
            if (valuePart == null || valuePart.Count <= 0)
            {
                return null;
            }
            return GetValueData(valuePart);
        }

        private byte[] GetValueData(ValuesExtensionPartBase valuePart)
        {
            // Without a root attribute name the payload comes from the part itself; with one, it
            // is read from the storage root's expando attribute.
            var valuePartRootAttrName = valuePart?.RootAttrName;
            if (valuePartRootAttrName == null)
                return GetPartData(valuePart);

            var expandoAttrSet = valuePart.StorageRootPart.PartCoreObject.GetExpandoAttributes();
            CoreXmlBlob attr = expandoAttrSet.GetAttribute<CoreXmlBlob>(valuePartRootAttrName, null);
            return GetByteArray(attr);
        }
    }
}
