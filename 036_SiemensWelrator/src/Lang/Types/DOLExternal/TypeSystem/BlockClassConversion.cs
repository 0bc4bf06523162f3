using System;
using BlockType = Siemens.Welrator.Lang.Model.Idents.BlockType;
using OamBlockType = Siemens.Automation.OnlineAccess.OnlineInterface.OamBlockType;

namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// The model's attribute sets keep a block's type as <see cref="BlockType"/> (the S7 block codes); the
    /// block logic hands it on as <see cref="BlockClass"/>. Where one meets the other the code converts here:
    /// a code goes to the block class of the same name; a block class goes to its code, its other names
    /// (FunctionBlock, Fb, InstanceDb ...) folded onto that code. Compare in the model's terms
    /// (<c>type == BlockClass.Function.ToBlockType()</c>), as the other names have no way back. The online
    /// interface reads blocks by the same codes.
    /// </summary>
    public static class BlockClassConversion
    {
        public static BlockClass ToBlockClass(this BlockType blockType)
        {
            switch (blockType)
            {
                case BlockType.UDT: return BlockClass.UDT;
                case BlockType.OB: return BlockClass.OB;
                case BlockType.DB: return BlockClass.DB;
                case BlockType.SDB: return BlockClass.SDB;
                case BlockType.FC: return BlockClass.FC;
                case BlockType.SFC: return BlockClass.SFC;
                case BlockType.FB: return BlockClass.FB;
                case BlockType.SFB: return BlockClass.SFB;
                case BlockType.FBT: return BlockClass.FBT;
                case BlockType.SDT: return BlockClass.SDT;
                case BlockType.CB: return BlockClass.CB;
                case BlockType.MTH: return BlockClass.Method;
                case BlockType.Enum: return BlockClass.EnumerationType;
            }
            BlockClass blockClass;
            return Enum.TryParse(blockType.ToString(), out blockClass) ? blockClass : BlockClass.Undef;
        }

        public static BlockType ToBlockType(this BlockClass blockClass)
        {
            switch (blockClass)
            {
                case BlockClass.FB: case BlockClass.FunctionBlock: case BlockClass.Fb: case BlockClass.FUNCTION_BLOCK:
                case BlockClass.BlockFB: case BlockClass.BtFb: case BlockClass.IEC_FB: case BlockClass.T_FB: case BlockClass.LogicBlock:
                    return BlockType.FB;
                case BlockClass.FC: case BlockClass.Function: case BlockClass.Fc: case BlockClass.FUNCTION:
                case BlockClass.Func: case BlockClass.BlockFC: case BlockClass.BtFc: case BlockClass.T_FC:
                    return BlockType.FC;
                case BlockClass.DB: case BlockClass.DataBlock: case BlockClass.Db: case BlockClass.Datablock:
                case BlockClass.GlobalDB: case BlockClass.GlobalDb: case BlockClass.GlobalDataBlock: case BlockClass.SharedData:
                case BlockClass.BLOCK_DB: case BlockClass.DATA_BLOCK: case BlockClass.BtDb: case BlockClass.IDB:
                case BlockClass.InstanceDataBlock: case BlockClass.InstanceDb: case BlockClass.InstanceDB:
                case BlockClass.Instance_DB: case BlockClass.INSTANCE_DB:
                    return BlockType.DB;
                case BlockClass.OB: case BlockClass.Organization: case BlockClass.OrganizationBlock: case BlockClass.Ob:
                case BlockClass.OrgBlock: case BlockClass.OrganisationBlock: case BlockClass.BtOb: case BlockClass.ORG_BLOCK:
                case BlockClass.OrganizationBlocks:
                    return BlockType.OB;
                case BlockClass.UDT: case BlockClass.Udt: case BlockClass.DataType: case BlockClass.Datatype:
                case BlockClass.UserDataType: case BlockClass.UserDefinedDataType: case BlockClass.BtUdt: case BlockClass.TYPE_UDT:
                    return BlockType.UDT;
                case BlockClass.SFB: case BlockClass.Sfb: case BlockClass.SystemFunctionBlock: case BlockClass.SysFunctionBlock:
                    return BlockType.SFB;
                case BlockClass.SFC: case BlockClass.Sfc: case BlockClass.SystemFunction:
                    return BlockType.SFC;
                case BlockClass.SDB: case BlockClass.Sdb:
                    return BlockType.SDB;
                case BlockClass.SDT: case BlockClass.Sdt: case BlockClass.SystemDataType: case BlockClass.SysDataType:
                case BlockClass.SystemDefinedStructure:
                    return BlockType.SDT;
                case BlockClass.FBT: case BlockClass.FunctionBlockTemplate: case BlockClass.FunctionType:
                    return BlockType.FBT;
                case BlockClass.Method: case BlockClass.METHOD:
                    return BlockType.MTH;
                case BlockClass.EnumerationType:
                    return BlockType.Enum;
            }
            BlockType blockType;
            return Enum.TryParse(blockClass.ToString(), out blockType) ? blockType : BlockType.Undef;
        }

        /// <summary>The online interface's block type of a model block type (the S7 code names): DB, FB, FC, OB, SFB, SFC.</summary>
        public static OamBlockType ToOamBlockType(this BlockType blockType)
        {
            OamBlockType oamBlockType;
            return Enum.TryParse(blockType.ToString(), out oamBlockType) ? oamBlockType : OamBlockType.NONE;
        }

        public static OamBlockType ToOamBlockType(this BlockClass blockClass)
        {
            return blockClass.ToBlockType().ToOamBlockType();
        }

        /// <summary>The block class of an online block type read from the device (its code name, in any case).</summary>
        public static BlockClass ToBlockClass(this OamBlockType oamBlockType)
        {
            BlockType blockType;
            return Enum.TryParse(oamBlockType.ToString(), true, out blockType) ? blockType.ToBlockClass() : BlockClass.Undef;
        }
    }
}
