#pragma warning disable CS0034
#pragma warning disable CS0108
#pragma warning disable CS0109
#pragma warning disable CS0114

namespace Siemens.Welrator.Lang.Model.Idents
{
    using System;
    using System.CodeDom.Compiler;
    using Siemens.Automation.ObjectFrame;
    using MonikaSortKey=Siemens.Automation.ObjectFrame.CoreCompatibilitySortKey;
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum AccessModifier : short
    {
        undef = 0,
        x0 = 256,
        x1 = 257,
        x2 = 258,
        x3 = 259,
        x4 = 260,
        x5 = 261,
        x6 = 262,
        x7 = 263,
        x8 = 264,
        x9 = 265,
        x10 = 266,
        x11 = 267,
        x12 = 268,
        x13 = 269,
        x14 = 270,
        x15 = 271,
        x16 = 272,
        x17 = 273,
        x18 = 274,
        x19 = 275,
        x20 = 276,
        x21 = 277,
        x22 = 278,
        x23 = 279,
        x24 = 280,
        x25 = 281,
        x26 = 282,
        x27 = 283,
        x28 = 284,
        x29 = 285,
        x30 = 286,
        x31 = 287,
        x32 = 288,
        x33 = 289,
        x34 = 290,
        x35 = 291,
        x36 = 292,
        x37 = 293,
        x38 = 294,
        x39 = 295,
        x40 = 296,
        x41 = 297,
        x42 = 298,
        x43 = 299,
        x44 = 300,
        x45 = 301,
        x46 = 302,
        x47 = 303,
        x48 = 304,
        x49 = 305,
        x50 = 306,
        x51 = 307,
        x52 = 308,
        x53 = 309,
        x54 = 310,
        x55 = 311,
        x56 = 312,
        x57 = 313,
        x58 = 314,
        x59 = 315,
        x60 = 316,
        x61 = 317,
        x62 = 318,
        x63 = 319,
        b0 = 512,
        b1 = 513,
        b2 = 514,
        b3 = 515,
        b4 = 516,
        b5 = 517,
        b6 = 518,
        b7 = 519,
        w0 = 768,
        w1 = 769,
        w2 = 770,
        w3 = 771,
        d0 = 1024,
        d1 = 1025,
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum BlockType
    {
        Undef = 0,
        UDT = 1,
        OB = 8,
        DB = 10,
        SDB = 11,
        FC = 12,
        SFC = 13,
        FB = 14,
        SFB = 15,
        FBT = 257,
        SDT = 258,
        Enum = 2,
        CB = 16,
        MTH = 17,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Class = 259,
        CodeBlock = 260,
        DataBlock = 261,
        Organization = 262,
        SCLFB = 263,
        Unspecific = 264,
        Unspecified = 265,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        BlockContainer = 266,
        DATA_BLOCK = DataBlock,
        GlobalDB = 267,
        GlobalLibTypeInstance = 268,
        LgcSysTimeOfDay = 269,
        LgcTimeOfDay = 270,
        None = 271,
        Undefined = 272,
        UserLibTypeInstance = 273,
        GLOBALDB = 274,
        Function = 275,
        FunctionBlock = 276,
        FBD = 277,
        LAD = 278,
        FCStandard = 279,
        Fc = 280,
        Fb = 281,
        // Program resources, as the cross-reference's system blocks folder names them (after the highest).
        ProgramResource = 282,
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [FlagsAttribute]
    public enum InterfaceFlags
    {
        None = 0,
        Mandatory = 1,
        S7_Visible = 2,
        ReadOnly = 4,
        Edge_Falling = 8,
        Edge_Rising = 16,
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum OperandRange
    {
        None = 0,
        Peripherie = 1,
        Input = 2,
        Output = 3,
        Memory = 4,
        Data = 5,
        XData = 6,
        Local = 7,
        Timer = 8,
        Counter = 9,
        Const = 10,
        Extern = 11,
        FC = 12,
        FB = 13,
        SFC = 14,
        SFB = 15,
        OS = 17,
        OV = 18,
        GT = 19,
        LT = 21,
        UO = 22,
        NE = 23,
        EQ = 25,
        GE = 27,
        LE = 29,
        BIE = 31,
        SDB = 43,
        OB = 50,
        UDT = 51,
        PInput = 55,
        POutput = 56,
        DB_Retain = 60,
        DB_Volatile = 61,
        TsL = 62,
        TsV = 63,
        V = 64,
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum OperandScope
    {
        Undef = 0,
        Global = 1,
        Local = 2,
        Number = 3,
        Label = 4,
        NativeLocal = 5,
        NativeGlobal = 6,
        NativeCall = 7,
        NativeBlock = 8,
        NativeSystem = 10,
        Constant = 11,
        BlockInterfaceInfo = 12,
        Expression = 13,
        StructureRelevantConstant = 14,
        Instruction = 15,
        Type = 16,
        NativeVirtual = 17,
        Procedure = 18,
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum Format
    {
        Undef = 0,
        Real = 1,
        Bin = 2,
        Dec_signed = 3,
        Pointer = 4,
        Char_sequence = 5,
        Dec_sequence = 6,
        Hex = 7,
        S5count = 8,
        Time = 9,
        Date = 10,
        Tod = 11,
        S5time = 12,
        Bool = 13,
        Oct = 14,
        Bcd = 15,
        Date_time = 16,
        String = 17,
        Any = 18,
        Number = 19,
        Char = 20,
        Hex_sequence = 21,
        Dec_unsigned = 22,
        WChar = 23,
        WChar_sequence = 24,
        WString = 25,
        Reference = 26,
        Symbolic = 27,
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [FlagsAttribute]
    public enum FormatFlags
    {
        No_flag = 0,
        Lower = 1,
        Format = 2,
        Size = 4,
        Under = 8,
        Exp = 16,
        TypeQualifier = 32,
        // As the FLD diagrams' text import (020) names no flag.
        None = No_flag
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IAddressData : IAttributeSet
    {
        int SimaticStorageRefId { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliantAttribute(false)]
    public interface IAlarmData : IAttributeSet
    {
        [CLSCompliantAttribute(false)]
        ArrayOfUInt BlockParameterInfoIdPath { get; set; }
        int FbBlockRefId { get; set; }
        int InstanceRefID { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IBlockInterfaceInfoData : IAttributeSet
    {
        ArrayOfBlockParameterInfos BlockParameterInfos { get; set; }
        BlockType BlockType { get; set; }
        long CreationId { get; set; }
        System.DateTime InterfaceModified { get; set; }
        System.DateTime ParameterModified { get; set; }
        System.DateTime StructureModified { get; set; }
        int TypeOperandRefId { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliantAttribute(false)]
    public interface ICodeBlockOperandData : IAttributeSet
    {
        bool ImplicitRegisterPassing { get; set; }
        System.DateTime ParameterModified { get; set; }
        [CLSCompliantAttribute(false)]
        uint SymbolInformationPathRequested { get; set; }
        [CLSCompliantAttribute(false)]
        ushort SymbolInformationRequested { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IConstantData : IAttributeSet
    {
        CoreBlob ComplexValue { get; set; }
        Format Format { get; set; }
        FormatFlags FormatFlags { get; set; }
        int FormatSize { get; set; }
        string StringValue { get; set; }
        long Value { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IDBBlockData : IAttributeSet
    {
        System.DateTime InterfaceModified { get; set; }
        bool NonRetain { get; set; }
        bool ReadOnly { get; set; }
        int RefIdRefType { get; set; }
        bool Unlinked { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IExpressionData : IAttributeSet
    {
        int BRIVOBEX_UID { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IFBBlockData : IAttributeSet
    {
        System.DateTime InterfaceModified { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IGenericInterfaceData : IAttributeSet
    {
        string InstanceDefaultName { get; set; }
        bool InstanceGlobal { get; set; }
        bool InstanceLocal { get; set; }
        string InstanceType { get; set; }
        ArrayOfLibParameter LibParameter { get; set; }
        System.Guid LibraryObjId { get; set; }
        CoreXmlBlob PLCArray { get; set; }
        ArrayOfTemplateParameter TemplateParameter { get; set; }
        System.Guid Version { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IGlobalAccessData : IAttributeSet
    {
        int DBRefId { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IIdentContainerData : IAttributeSet
    {
        string ContextProviderGuid { get; set; }
        CoreBlob FilcMetaPayload { get; set; }
        string FilcMetaPayloadVersion { get; set; }
        int NextFreePartId { get; set; }
        string PartMappingStrategy { get; set; }
        CoreBlob PayLoad { get; set; }
        string PayLoadVersion { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IIdentData : IAttributeSet
    {
        bool Failsafe { get; set; }
        ArrayOfInt IdentDependencies { get; set; }
        long IdentState { get; set; }
        string Name { get; set; }
        int RefId { get; set; }
        OperandScope Scope { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IIdentPartData : IAttributeSet
    {
        CoreBlob Meta { get; set; }
        int PartID { get; set; }
        CoreBlob PayLoad { get; set; }
        string PayLoadVersion { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IIdentXRefLocations : IAttributeSet
    {
        ArrayOfXRefLocations IdentXRefLocationsArray { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliantAttribute(false)]
    public interface IInterfaceAccessData : IAttributeSet
    {
        [CLSCompliantAttribute(false)]
        uint ParaNum { get; set; }
        [CLSCompliantAttribute(false)]
        uint RelOffset { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ILabelData : IAttributeSet
    {
        int LabelId { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IMfbUdtData : IAttributeSet
    {
        System.DateTime DataChildrenModified { get; set; }
        System.DateTime InterfaceModified { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliantAttribute(false)]
    public interface IMultInstAccessData : IAttributeSet
    {
        [CLSCompliantAttribute(false)]
        uint ClassicAbsOffset { get; set; }
        [CLSCompliantAttribute(false)]
        uint ClassicBitSize { get; set; }
        int MfbUDTRefId { get; set; }
        [CLSCompliantAttribute(false)]
        uint RetainAbsOffset { get; set; }
        [CLSCompliantAttribute(false)]
        uint RetainBitSize { get; set; }
        [CLSCompliantAttribute(false)]
        uint VolatileAbsOffset { get; set; }
        [CLSCompliantAttribute(false)]
        uint VolatileBitSize { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliantAttribute(false)]
    public interface IOperandData : IAttributeSet
    {
        [CLSCompliantAttribute(false)]
        uint BitSize { get; set; }
        int DataTypeReference { get; set; }
        OperandSoftwareType SwType { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliantAttribute(false)]
    public interface ISimaticStorageData : IAttributeSet
    {
        [CLSCompliantAttribute(false)]
        uint AbsOffset { get; set; }
        AccessModifier AccessModifier { get; set; }
        ArrayOfAccessObj AccessObj { get; set; }
        ParameterArea AccessedArea { get; set; }
        byte Accessibility { get; set; }
        [CLSCompliantAttribute(false)]
        ArrayOfUInt IdPath { get; set; }
        bool IsReadOnly { get; set; }
        bool IsSymbolicOnly { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ISimpleAccessData : IAttributeSet
    {
        System.DateTime ModificationTime { get; set; }
        OperandRange Range { get; set; }
        SimpleAccessModifier SimAccModifier { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IStorageData : IAttributeSet
    {
        bool IsByteBool { get; set; }
        ParentSpecificStatement ParentSpecificStatement { get; set; }
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ITypeOperandData : IAttributeSet
    {
        BlockType BlockType { get; set; }
        long CreationId { get; set; }
        int Number { get; set; }
        System.DateTime StructureModified { get; set; }
        System.Guid TrackingGuid { get; set; }
    }

}
