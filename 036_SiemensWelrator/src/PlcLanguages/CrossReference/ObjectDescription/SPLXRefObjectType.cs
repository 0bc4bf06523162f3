/*
 * Numbers the kinds of object that the cross-reference describes. Most primary kinds sit in the
 * 0x1000 range, spaced mostly by 0x10, with a few in-between values for subkinds. A second block
 * runs in consecutive decimals from 4673 to 4693. Short names alias the primary kinds and share
 * their values.
 */
namespace Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription
{
    public enum SPLXRefObjectType
    {
        Unspecified = 0,

        /// <summary>
        /// Values do not follow declaration order: FC (0x1010) lies between OB (0x1000) and FB
        /// (0x1020).
        /// </summary>
        IecplCodeBlockOB = 0x00001000,

        IecplCodeBlockFB = 0x00001020,

        IecplCodeBlockFC = 0x00001010,

        IecplCodeBlockSFB = 0x00001030,

        IecplCodeBlockSFC = 0x00001040,

        IecplDataBlock = 0x00001060,

        /// <summary>
        /// 0x1065 sits between the data block (0x1060) and the technology object data block
        /// (0x1070).
        /// </summary>
        IecplInstruction = 0x00001065,

        IecplTechnologyObjectDataBlock = 0x00001070,

        IecplPlcTag = 0x00001080,

        /// <summary>
        /// Input, output and memory tags take 0x1081 to 0x1083, each above the plain tag at 0x1080.
        /// </summary>
        IecplPlcInputTag = 0x00001081,

        IecplPlcOutputTag = 0x00001082,

        IecplPlcMemoryTag = 0x00001083,

        IecplPlcTagMember = 0x00001090,

        IecplPlcConstant = 0x000010A0,

        IecplUserDataType = 0x000010B0,

        IecplSystemDataType = 0x000010C0,

        IecplFunctionBlockTemplate = 0x000010D0,

        IecplForceTable = 0x000010E0,

        IecplWatchTable = 0x000010F0,

        IecplLabel = 0x00001100,

        IecplDataBlockMember = 0x00001110,

        IecplCodeBlockMember = 0x00001120,

        IecplUserDataTypeMember = 0x00001125, 

        IecplCodeBlock = 0x00001130, 

        IecplCodeBlockLocalConstant = 0x00001150,

        IecplDataBlockLocalConstant = 0x00001160,

        IecplUserDataTypeVersion = 0x00001170,

        ProgramBlocksFolder = 0x00001180,

        ControllerDataTypeFolder = 0x00001190,

        S7ControllerTarget = 0x00001200,

        TechnologyObjectsFolder = 0x00001210,

        ProgramUnit = 0x00001220,

        IecplNamedValue = 0x00001230,

        IecplNamedValueType = 0x00001240,

        /// <summary>
        /// 0x14 lies far below the 0x1000 range that the other primary kinds use.
        /// </summary>
        ControllerTagsFolder = 0x00000014,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Access = 4673,
        /// <summary>
        /// Access above starts this run at 4673, one past IecplNamedValueType (0x1240 = 4672).
        /// </summary>
        BlockTagAccess = 4674,
        DB = 4675,
        DataBlock = 4676,
        GA = 4677,
        GenericTag = 4678,
        GlobalConstant = 4679,
        GlobalOrDataTypeDbMember = 4680,
        InstructionType = 4681,
        InterfaceDbMember = 4682,
        Label = 4683,
        Offset = 4684,
        StatusAccess = 4685,
        WELRATOR_IC_BLOCK_INSTANCE = 4686,
        // The names the cross-reference (014) gives the kinds (aliases), and its kinds of sources (values after the highest).
        Ob = IecplCodeBlockOB,
        /// <summary>
        /// Aliases share the value of the kind they name, so a switch cannot give both names their
        /// own case, and ToString for such a value yields only one of the names.
        /// </summary>
        Fb = IecplCodeBlockFB,
        Fc = IecplCodeBlockFC,
        OcDb = IecplDataBlock,
        Instruction = IecplInstruction,
        Tag = IecplPlcTag,
        PlcInputTag = IecplPlcInputTag,
        PlcOutputTag = IecplPlcOutputTag,
        PlcMemoryTag = IecplPlcMemoryTag,
        TagMember = IecplPlcTagMember,
        Constant = IecplPlcConstant,
        Udt = IecplUserDataType,
        /// <summary>
        /// Udt and UserDefinedDataType both equal IecplUserDataType (0x10B0).
        /// </summary>
        UserDefinedDataType = IecplUserDataType,
        Tdb = IecplTechnologyObjectDataBlock,
        JumpLabel = IecplLabel,
        /// <summary>
        /// Db aliases the data block member kind (0x1110), not IecplDataBlock (0x1060), which OcDb
        /// aliases.
        /// </summary>
        Db = IecplDataBlockMember,
        /// <summary>
        /// Brivobex and InterfaceMember both equal IecplCodeBlockMember (0x1120).
        /// </summary>
        Brivobex = IecplCodeBlockMember,
        InterfaceMember = IecplCodeBlockMember,
        UdtMember = IecplUserDataTypeMember,
        ConstantInBlock = IecplCodeBlockLocalConstant,
        PlcProgramBlocks = ProgramBlocksFolder,
        PlcTarget = S7ControllerTarget,
        PlcTechnologyObjectsFolder = TechnologyObjectsFolder,
        /// <summary>
        /// Continues the decimal run after WELRATOR_IC_BLOCK_INSTANCE (4686) and ends at 4693.
        /// </summary>
        StructuredTag = 4687,
        Step7Types = 4688,
        ArrayOfInstance = 4689,
        ConstDefinitionOrGlobalSymVarDecl = 4690,
        NortaVelStructTagAccessComponentDecl = 4691,
        NortaVelSymTagAccessComponentDecl = 4692,
        PASInstructionOrLibBlockCall = 4693,
    }
}
