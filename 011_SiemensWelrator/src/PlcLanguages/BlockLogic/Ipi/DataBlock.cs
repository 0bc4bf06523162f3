/*
 * Accessor for data blocks and technological data blocks that adds timestamp, type object, data
 * block source and origin attribute sets. The data block type stored in the source data drives
 * most answers: which block GetDerivedType returns and the block type string. The category comes
 * from the block class, and the optimized and unlinked flags come from the block's language
 * object.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IPI.Common;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using DatablockType = Siemens.Welrator.Lang.Model.Blocks.DatablockType;
using Siemens.Welrator.PlcLanguages.BlockInterface.Diagnostics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    internal sealed class DataBlock : WellKnownBlock, IDataBlockAccess
    {
        private DataBlock(Initializer initializer)
            : base(initializer)
        { }

        /// <summary>
        /// Reached from Block.Factory for both data block type ids.
        /// </summary>
        public static DataBlock CreateDataBlock(Initializer initializer)
        {
            initializer.AttributeSetTypes.Add(typeof(ITimestampData));
            initializer.AttributeSetTypes.Add(typeof(ICoreTypeObjectAttributes));
            initializer.AttributeSetTypes.Add(typeof(IGeneralDataBlockSourceData));
            initializer.AttributeSetTypes.Add(typeof(IObjectOriginInfoData));
            return new DataBlock(initializer);
        }

        /// <summary>
        /// Plain, global, multi, TDB and Unknown types return this accessor; linked and TO types
        /// follow the generated-from-master link; the without-code types follow the generated-from
        /// link; any other value returns null.
        /// </summary>
        public IBlockAccess GetDerivedType()
        {
            DatablockType type = As<IGeneralDataBlockSourceData>().Type;

            switch (type)
            {
                case DatablockType.Unknown:
                case DatablockType.Global:
                case DatablockType.Single:
                case DatablockType.Multi:
                case DatablockType.TDB:

                    return this;

                case DatablockType.SingleLinked:
                case DatablockType.MultiLinked:
                case DatablockType.TO:

                    // A missing link gives InvalidBlock through Factory.Create rather than null.
                    return Factory.Create(GetLinkedObject(DataBlockData.GeneratedFromMaster));

                case DatablockType.SingleWithoutCode:
                case DatablockType.MultiWithoutCode:
                case DatablockType.TOWithoutCode:

                    return Factory.Create(GetLinkedObject(DataBlockData.IsGeneratedFrom));

                default:

                    return null;
            }
        }

        /// <summary>
        /// Unlike CodeBlock and WellKnownBlock, no user-library check is made, so a data block is
        /// never Custom here.
        /// </summary>
        public override TypeCategoryEnum GetTypeCategory()
        {
            // Types from the System types library.
            switch (BlockClass)
            {
                case BlockClass.SACFC:
                case BlockClass.ErrorModule:
                case BlockClass.SystemFunctionBlock:
                case BlockClass.ExtensionModule:
                    return TypeCategoryEnum.System;

                default:
                    return TypeCategoryEnum.Standard;
            }
        }

        public override int GetNumber()
        {
            return As<IGeneralBlockSourceData>().Number;
        }

        /// <summary>
        /// Read from the general source data on every access.
        /// </summary>
        public override BlockClass BlockClass
        { get { return As<IGeneralBlockSourceData>().BlockType.ToBlockClass(); } }

        /// <summary>
        /// Maps each data block type to its own type string, e.g. TDB gives UDT and TO gives
        /// InstanceUDT; Unknown or any unlisted value throws NotImplementedException.
        /// </summary>
        public override string BlockTypeString
        {
            get
            {
                DatablockType type = As<IGeneralDataBlockSourceData>().Type;
                switch (type)
                {
                    case DatablockType.TDB:

                        return IpiBlockType.UDT.AsString();

                    case DatablockType.Global:

                        return IpiBlockType.DB.AsString();

                    case DatablockType.Multi:

                        return IpiBlockType.MDB.AsString();

                    case DatablockType.MultiLinked:

                        return IpiBlockType.InstanceMDB.AsString();

                    case DatablockType.MultiWithoutCode:

                        return IpiBlockType.InstanceMDBNoCode.AsString();

                    case DatablockType.Single:

                        return IpiBlockType.IDB.AsString();

                    case DatablockType.SingleLinked:

                        return IpiBlockType.InstanceIDB.AsString();

                    case DatablockType.SingleWithoutCode:

                        return IpiBlockType.InstanceIDBNoCode.AsString();

                    case DatablockType.TO:

                        return IpiBlockType.InstanceUDT.AsString();

                    case DatablockType.TOWithoutCode:

                        return IpiBlockType.InstanceUDTNoCode.AsString();

                    default:

                        throw new NotImplementedException("unknown blocktype encountered: " + type.ToString());
                }
            }
        }

        public override bool IsOptimizedBlock
        {
            get
            {
                IBlock blockInterface = (IBlock)IecplUtilities.GetIECPLObject(CoreObject);
                return blockInterface.GetBlockAttribute(BlockAttribute.Optimized);
            }
        }

        /// <summary>
        /// The as-cast makes this false when the language object is not a data block.
        /// </summary>
        public bool IsUnlinkedBlock
        {
            get
            {
                IDataBlock dataBlock = IecplUtilities.GetIECPLObject(CoreObject) as IDataBlock;
                return dataBlock != null && dataBlock.GetBlockAttribute(BlockAttribute.Unlinked);
            }
        }
    }
}
