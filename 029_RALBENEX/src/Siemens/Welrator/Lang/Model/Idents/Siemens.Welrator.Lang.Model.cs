namespace Siemens.Welrator.Lang.Model.Idents
{
    using System;
    using System.CodeDom.Compiler;


    /// <summary>
    /// Describes the data type or the objects that are referenced by an OperandAddress-object, see also the specification for
    /// the STL or BRIVOBEX language. Every address specifies the object it points to by its OperandType.
    /// Operands of type Bool refer to just one bit. All other OperandTypes refer to a
    /// region in memory. For these, the access size is encoded in the width-member.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum OperandType
    {
        
        Void = 0,
        
        Bool = 1,

        Byte = 2,
        
        Char = 3,

        Word = 4,        

        Int = 5,
        
        DWord = 6,
        
        DInt = 7,
        
        Real = 8,
        
        Date = 9,
        
        Time_Of_Day = 10,
        
        Time = 11,
        
        S5Time = 12,
        
        S5Count = 13,
        
        Date_And_Time = 14,
        
        Array = 16,
        
        Struct = 17,
        
        Endstruct = 18,
        
        String = 19,
        
        Pointer = 20,
        
        Multi_FB = 21,
        
        Any = 22,
        
        Block_FB = 23,
        
        Block_FC = 24,
        
        Block_DB = 25,
        
        Block_SDB = 26,
        
        Multi_SFB = 27,
        
        Counter = 28,
        
        Timer = 29,
        
        IEC_Counter = 30,
        
        IEC_Timer = 31,
        
        Block_SFB = 32,
        
        Block_SFC = 33,
        
        Block_CB = 34,
        
        Block_SCB = 35,
        
        Block_OB = 36,
        
        Block_UDT = 37,
        
        Offset = 38,
        
        Block_SDT = 39,
        
        BBool = 40,
        
        Block_MTH = 41,
        
        Multi_FBT = 42,

        Parameter = 47,

        LReal = 48,

        ULInt = 49,

        LInt = 50,

        LWord = 51,

        USInt = 52,

        UInt = 53,

        UDInt = 54,

        SInt = 55,

        Bcd8 = 56,

        Bcd16 = 57,

        Bcd32 = 58,

        Bcd64 = 59,

        ARef = 60,

        WChar = 61,

        WString = 62,

        Variant = 63,

        LTime = 64,

        LTOD = 65,

        LDT = 66,

        DTL = 67,

        IEC_LTimer = 68,

        IEC_SCounter = 69,

        IEC_DCounter = 70,

        IEC_LCounter = 71,

        IEC_UCounter = 72,

        IEC_USCounter = 73,

        IEC_UDCounter = 74,

        IEC_ULCounter = 75,

        REFERENCE = 78,

        INSTANCE = 79,

        Remote = 96,

        ErrorStruct = 97,

        NRef = 98,

        VRef = 99,

        FBTRef = 100,

        CRef = 101,

        VAREF = 102,

        ArrayDBHeader = 103,

        GeneralDBHeader = 104,

        DBHeader = 105,

        Bounds = 106,

        ArrayBounds = 107,

        RefToOne = 113,

        RefToTwo = 114,
        
        RefToThree = 115,
        
        RefToOneArray = 116,
        
        RefToTwoArray = 117,
        
        RefToThreeArray = 118,
        
        AOM_IDENT = 128,

        EVENT_ANY = 129,

        EVENT_ATT = 130,
        
        FOLDER = 131,
        
        AOM_AID = 132,
        
        AOM_LINK = 133,
        
        EVENT_HWINT = 134,
        
        EVENT_SWINT = 135,

        TYPE_ID = 136,

        F48INT = 137,
        
        HW_ANY = 144,

        HW_IOSYSTEM = 145,

        HW_DPMASTER = 146,

        HW_DEVICE = 147,

        HW_DPSLAVE = 148,

        HW_IO = 149,

        HW_MODULE = 150,

        HW_SUBMODULE = 151,

        HW_HSC = 152,

        HW_PWM = 153,

        HW_PTO = 154,

        HW_INTERFACE = 155,

        HW_IEPORT = 156,

        OB_ANY = 160,

        OB_DELAY = 161,

        OB_TOD = 162,

        OB_CYCLIC = 163,

        OB_ATT = 164,

        CONN_ANY = 168,

        CONN_PRG = 169,

        CONN_OUC = 170,

        CONN_R_ID = 171,

        HW_NR = 172,

        PORT = 173,

        RTM = 174,

        PIP = 175,

        C_Alarm = 176,

        C_Alarm_s = 177,

        C_Alarm_8 = 178,

        C_Alarm_8p = 179,

        C_Alarm_t = 180,

        C_Ar_send = 181,

        C_Notify = 182,

        C_Notify_8p = 183,

        C_Alarm_SD = 191,

        OB_PCYCLE = 192,

        OB_HWINT = 193,

        OB_COMM = 194,

        OB_DIAG = 195,

        OB_TIMEERROR = 196,

        OB_STARTUP = 197,

        DB_ANY = 208,

        DB_WWW = 209,

        DB_DYN = 210,
  
        Para = 0xFD,

        Label = 0xFE,

        Undef = 0xFF,

        NotChosen = 0x100,
        // Members the callers name that this copy lacked.
        Unknown = 257,
        // As the S7-1500 trace (076) names them.
        Dword = DWord,
        TimeOfDay = Time_Of_Day,
        LTimeOfDay = LTOD,
    }

    /// <summary>
    /// width of accessed data 
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum OperandWidth
    {
        
        None = 0, // no width assigned

        Bit = 1,
        
        Byte = 2,
        
        Word = 3,
        
        DWord = 4,
        
        Block = 5,
        
        Pointer = 6,
        
        Any = 7,

        LWord = 8,
    }


    /// <summary>
    /// Describes to which persistency class a parameter block belongs to
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum ParameterArea
    {
        
        undef=0,

        Classic = 1,
        
        Retain = 2,
        
        Volatile = 3,

        ToAccess = 5,

        NotFixed = 255,
        // Members the callers name that this copy lacked.
        InputOutput = 256,
        Remanent = 257,
    }

    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum ParentSpecificStatement
    {
        
        None = 0x00,

        Timer = 0x01,

        Counter = 0x02,

        StringChar = 3
    }

    /// <summary>
    /// This enum specifies in which section of an FB/FC/OB/ or UDT interface a variable is located.
    /// (*After accessing this property, it's THE CALLER's responsibility to call FinishAccess on the parent object!*)
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum Section
    {
        
        Undef = 0,
        
        Input = 1,
        
        Output = 2,
        
        InOut = 3,
        
        Static = 4,
        
        Dynamic = 5,
        
        Return = 6,
        
        Operand = 7,
        
        None = 8,
        
        Constant = 9,

        Methods = 10,
        // Members the callers name that this copy lacked.
        AbstractTempSection = 11,
        ArgumentRangeCheck = 12,
        PublicVN = 13,
        StaticRangeCheckOut = 14,
        StaticVariables = 15,
        Vn = 16,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        PAI = 17,
        PAO = 18,
        SectionReturn = 19,
        Stat = 20,
        // The temporary section, as the text import of the FLD diagrams (020) names it.
        Temp = Dynamic
    }


    /// <summary>
    /// bit flag to indicate inhibited accesses to io areas or images
    /// </summary>
    [System.FlagsAttribute]
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum SimpleAccessModifier
    {
        
        /// <summary>
        /// Default, full access
        /// </summary>
        None = 0x00,
        
        /// <summary>
        /// (undocumented) Access to I/O or periphery memory
        /// </summary>
        Peripherie = 0x01,
        
        /// <summary>
        /// (undocumented) Access to process image (inputs, outputs)
        /// </summary>
        Quality = 0x02
    }

    /// <summary>
    /// indicates the position where variable is used in a ATTR operator, either P#source or P#destination
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum TemplatePos
    {
        
        undef = 0,
        
        source = 1,
        
        dest = 2,

        operation = 3,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Parameter = 4,
        Localvariable = 5,
    }

    /// <summary>
    /// indicates a type template a cardinality template or a operation template
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum TemplateType
    {
        
        undef,
        
        type,
        
        cardinality,

        operation,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        IOParameterType = 4,
    }

    /// <summary>
    /// This is the complete enumeration of all classifications of access.<br>
    /// Important: The first 16 access kinds (up to UC) are used in several other debugging
    /// applications. Do not change their internal order!<br>
    /// When adding new access kinds that are not part of the first 16, put them between CC and UsedAS, Multiinstance, UInterfaceS...                     .                     .
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum XRefAccessKind
    {
        
        None = 0,
        
        Read = 1,
        
        Write = 2,
        
        RW = 3,
        
        Unknown = 4,
        
        Definition = 5,
        
        Declaration = 6,
        
        Interface = 7,
        
        Jump = 8,
        
        Monitor = 9,
        
        Modify = 10,
        
        Force = 11,
        
        Call = 12,
        
        UC = 13,
        
        CC = 14,
        
        Multiinstance = 15,

        InstanceDB = 16,

        Open = 17,

        Interlock = 18,

        Supervision = 19,
        
        Actions = 20,
        
        Transition = 21,
        
        ReadAndSymbol = 22,
        
        WriteAndSymbol = 23,
        
        ReadWriteAndSymbol = 24,
        
        InstanceAndSymbol = 25,
        
        MultiinstanceAndSymbol = 26,

        ProDiagSupervision = 27,

        DefaultValue = 0x1C,
        ArrayBoundary = 0x1D,
        StringLength = 30,
        TypeAlarm = 0x1F,
        InstanceAlarm = 0x20,

        Parameterinstance = 0x21,
        ParameterinstanceAndSymbol = 34,
        CreateReference = 0x23,
        CreateReferenceAndSymbol = 0x24,
        // Members the callers name that this copy lacked.
        Direct = 37,
        Indirect = 38,
    }
}

namespace Siemens.Welrator.Lang.Model.Libraries
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using System.CodeDom.Compiler;
    
    /// <summary>
    /// represents the property sheet of version id and timestamp for an instruction type
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IInstructionProfileAttributes : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>
        /// This read/write property gets/sets the value of the 'Default' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Default' attribute.</exception>
        bool Default {get;set;}
        /// <summary>
        /// This read/write property gets/sets the value of the 'ProfileData' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'ProfileData' attribute.</exception>
        CoreXmlBlob ProfileData {get;set;}
        /// <summary>
        /// This read/write property gets/sets the value of the 'XmlString' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'XmlString' attribute.</exception>
        [System.Obsolete("The attribute is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
            "its use should be avoided")]
        string XmlString {get;set;}
    }
}

namespace Siemens.Welrator.Lang.Model.ModelAccess.Blocks
{
    using Siemens.Automation.ObjectFrame;
    
    /// <summary>
    /// Specialized Data Access for Loadable Dependent objects
    /// </summary>
    public interface ILoadableDependentDataAccess
    {
        
        /// <summary>
        /// Gets or sets the PlcFamily
        /// </summary>
        string PlcFamily { get; set; }
        
        /// <summary>
        /// Significant for: {ARGroup PLC_XXXX, Xnnnn, VRES_PLCFAMILY_NOBIND, VRESPLCFH_ANY_BIND, VRESPLCF_BIND}<br>
        /// VRES_PLCFAMILY_NOBIND       P104<br>
        /// VRESF_ANY_BIND              P115<br>
        /// Fail Save Blocks              P541<br>
        /// VRESF_LPA_BIND              P115<br>
        /// VRESPLCFH_ANY_BIND          P600, P627, P855, P900, P950, T9300, P956, P972<br>
        /// VRESPLCF_BIND               S628,SX<br>
        /// </summary>
        int LanguageLevel { get; set; }
        
        /// <summary>
        /// The common key for the family of PLCs
        /// </summary>
        CoreBlob FamilyKey { get; set; }
        
        /// <summary>
        /// Memory blob for storage of additional meta information related to MC7Plus, which
        /// is independent from the compilers
        /// </summary>
        CoreBlob MC7PlusData { get; set; }
        
        /// <summary>
        /// Memory blob for optimization info; computed by L&gt;oadable Code Block<br>
        /// This data may well be of DB size in profinet systems<br>
        /// about 20% of Binary, InfoClosedImmediateBytes + 6% Object-Size
        /// </summary>
        CoreBlob OptimizeInfoData { get; set; }
        
        /// <summary>
        /// Memory blob for closed immediate info; computed by Loadable Code Block
        /// This data may well be of DB size in profinet systems
        /// </summary>
        CoreBlob ClosedImmediateData { get; set; }
    }
}

namespace Siemens.Welrator.Lang.Model.ModelAccess.ProDiag
{
    using System;

    /// <summary>
    /// Specialized Data Access for Supervision Container objects
    /// </summary>
    public interface ISupervisionContainerDataAccess
    {
        /// <summary>
        /// The version of the stored Prodiag-Data
        /// </summary>
        Version DataVersion { get; set; }
    }
}

namespace Siemens.Welrator.Lang.Model.OOP
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using System.CodeDom.Compiler;
    
    /// <summary>
    /// <p>This namespace provides definitions for creation and manipulation of object oriented programs which are realized with the<j-tagbegin attr="DocPrintHref=Ads3:Ads4.HTM;WinhelpBook=STEP7;WinhelpHref=pgu1.hlp>STEP 7</j-tagbegin>V5.1 programming language extension, so called S7 Classbased Programmign. The S7 Classbased Programming and it's object model builds an interface to
    /// the graphical programming components like the LAD,FBD and BRIVOBEX editors. These editors are able to create the methods.</p>
    /// <p>
    /// It allows:
    /// - Creation and manipulation of the object oriented program block attributes as as defined by the STEP 7 V5.1 language
    /// - Creation and manipulation of the object oriented program block instructions like function call etc. as defined by the STEP 7 V5.1 language.
    /// In this block of object ASTs es oly objects deriving from Statements are allowed
    /// - Creation and manipulation of the object oriented program constructs which are defined by STEP 7 Classbased Programming: Creation and manipulation of instance data, parameters and VTAB interface.
    /// - Creation of AST which defines the life cycle of an object (creation, initialization, deletion)
    /// - Object oriented programs can be accessed in a manner, that it is not visible if a program block / label is a method. The model acesses are polymorphic in this respect. (e.g. the parmeter interface is extended with the hidden _objptr- parameter for a method or the hidden _INTERNAL_pre / _INTERNAL_post parameter is created if at least one BRIVOBEX_POST_ACTION annotation is defined for a class ).
    /// </p>
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum Accessibility
    {
        
        Public = 0,
        
        Protected = 1,
        
        Private = 2
    }

    /// <summary>
    /// represents the property sheet containing class specific attributes
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IClassData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Accessibility' attribute.
        /// </summary>
        Accessibility Accessibility { get; set; }

        /// <summary>
        /// This read/write property gets/sets the  value  of  the  'MethodList'  attribute.
        /// </summary>
        CoreBlob MethodList { get; set; }
    }

    /// <summary>
    /// represents the loadable class properties
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ILoadableClassData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'VirtualFunctionTable' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'VirtualFunctionTable' attribute.</exception>
        CoreBlob VirtualFunctionTable {get;set;}
    }

    /// <summary>
    /// represents the method data of a program or function block object
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IMethodData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Accessibility' attribute.
        /// </summary>
        Accessibility Accessibility { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Override' attribute.
        /// </summary>
        bool Override { get; set; }

        /// <summary>
        /// This read/write property gets/sets the value of the 'Virtual' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Virtual' attribute.</exception>
        bool Virtual { get; set; }
    }
}

namespace Siemens.Welrator.Lang.Model.ProDiag
{
    using System.CodeDom.Compiler;
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// A base class for retrieving data from coreobject containing supervision meta information
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IBlockInstSupervisionContainerData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>
        /// This read/write property gets/sets the value of the 'Data' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Data' attribute.</exception>
        CoreXmlBlob Data {get;set;}

    }

    /// <summary>
    /// represents the ProDiag change counter on a block or an object holding ProDiag information
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IProDiagChangeCounter : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>
        /// This read/write property gets/sets the value of the 'ChangeCounter' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'ChangeCounter' attribute.</exception>
        int ChangeCounter {get;set;}

    }

    /// <summary>
    /// This interface allows access to supervision category data
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ISupervisionCategoryData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Activation' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Activation' attribute.</exception>
        bool Activation { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'AlarmClass' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'AlarmClass' attribute.</exception>
        ICoreObject AlarmClass { get; set; }

        /// <summary>
        /// This read/write property gets/sets the value of the 'Id' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Id' attribute.</exception>
        int Id { get; set; }

    }

    /// <summary>
    /// This interface allows access to supervision container data
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ISupervisionContainerData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>
        /// This read/write property gets/sets the value of the 'Data' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Data' attribute.</exception>
        CoreXmlBlob Data {get;set;}
    }

    /// <summary>
    /// This interface allows access to common supervision setting data
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ISupervisionSettingData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Separator' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Separator' attribute.</exception>
        string Separator { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'TextField0' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'TextField0' attribute.</exception>
        CoreArrayString TextField0 { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'TextField1' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'TextField1' attribute.</exception>
        CoreArrayString TextField1 { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'TextField10' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'TextField10' attribute.</exception>
        CoreArrayString TextField10 { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'TextField2' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'TextField2' attribute.</exception>
        CoreArrayString TextField2 { get; set; }

        /// <summary>
        /// This read/write property gets/sets the value of the 'TextField3' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'TextField3' attribute.</exception>
        CoreArrayString TextField3 { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'TextField4' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'TextField4' attribute.</exception>
        CoreArrayString TextField4 { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'TextField5' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'TextField5' attribute.</exception>
        CoreArrayString TextField5 { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'TextField6' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'TextField6' attribute.</exception>
        CoreArrayString TextField6 { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'TextField7' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'TextField7' attribute.</exception>
        CoreArrayString TextField7 { get; set; }

        /// <summary>
        /// This read/write property gets/sets the value of the 'TextField8' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'TextField8' attribute.</exception>
        CoreArrayString TextField8 { get; set; }

        /// <summary>
        /// This read/write property gets/sets the value of the 'TextField9' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'TextField9' attribute.</exception>
        CoreArrayString TextField9 { get; set; }

    }

    /// <summary>
    /// This interface allows access to supervision category data
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ISupervisionSubCategoryData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Activation' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Activation' attribute.</exception>
        bool Activation { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Id' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Id' attribute.</exception>
        int Id { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'UniqueId' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'UniqueId' attribute.</exception>
        long UniqueId { get; set; }

    }

    /// <summary>
    /// This interface allows access to supervision types
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ISupervisionTypeData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Delay' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Delay' attribute.</exception>
        int Delay { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'HasOptions' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'HasOptions' attribute.</exception>
        bool HasOptions { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Id' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Id' attribute.</exception>
        int Id { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'SupervisedStatus' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'SupervisedStatus' attribute.</exception>
        bool SupervisedStatus { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'TriggeringStatusForCondition1' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'TriggeringStatusForCondition1' attribute.</exception>
        bool TriggeringStatusForCondition1 { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'TriggeringStatusForCondition2' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'TriggeringStatusForCondition2' attribute.</exception>
        bool TriggeringStatusForCondition2 { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'TriggeringStatusForCondition3' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'TriggeringStatusForCondition3' attribute.</exception>
        bool TriggeringStatusForCondition3 { get; set; }

    }
}
namespace Siemens.Welrator.Lang.Model.ProgUnit
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using System.CodeDom.Compiler;

    /// <summary>
    /// represents the general program unit data
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IGeneralUnitData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'CompileStatus' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'CompileStatus' attribute.</exception>
        Siemens.Welrator.Lang.Model.Blocks.CompileNeededFor CompileStatus { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'CompileTime' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'CompileTime' attribute.</exception>
        DateTime CompileTime { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'DefaultNamespace' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'DefaultNamespace' attribute.</exception>
        string DefaultNamespace { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'DownloadTime' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'DownloadTime' attribute.</exception>
        DateTime DownloadTime { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Id' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Id' attribute.</exception>
        int Id { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Text' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Text' attribute.</exception>
        string Text { get; set; }
    }
}

namespace Siemens.Welrator.Lang.Model.Structures
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using System.CodeDom.Compiler;

    /// <summary>
    /// compile state from body compile
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum BodyCompileState : byte
    {
        OutOfDate = 0,

        UpToDate = 1,

        KHP_OutOfDate = 2,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        FullValid = 3,
        PartialCompiled = 4,
    }


    /// <summary>
    /// represents the LibraryData
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IInterfaceLibraryData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>
        /// This read/write property gets/sets the value of the 'Compiler' attribute.
        /// </summary>
        string Compiler { get; set; }

        /// <summary>
        /// This read/write property gets/sets the value of the 'Flags' attribute.
        /// </summary>
        InterfaceLibraryFlag Flags { get; set; }

        /// <summary>
        /// This read/write property gets/sets the value of the 'PartName' attribute.
        /// </summary>
        string PartName { get; set; }

        /// <summary>
        /// This read/write property gets/sets the value of the 'PartTypeId' attribute.
        /// </summary>
        Guid PartTypeId { get; set; }

        /// <summary>
        /// This read/write property gets/sets the value of the 'TemplateValues' attribute.
        /// </summary>
        CoreXmlBlob TemplateValues { get; set; }

        /// <summary>
        /// This read/write property gets/sets the value of the 'Version' attribute.
        /// </summary>
        string Version { get; set; }

        /// <summary>
        /// This read/write property gets/sets the value of the 'VersionId' attribute.
        /// </summary>
        Guid VersionId { get; set; }
    }

    /// <summary>
    /// represents the LibraryData
    /// </summary>
    [CLSCompliant(false)]
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IInterfacePartData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Counter' attribute.
        /// </summary>
        InterfaceCounter Counter { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Flags' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Flags' attribute.</exception>
        InterfacePartFlag Flags { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Kind' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Kind' attribute.</exception>
        InterfacePartKind Kind { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'OffsetInfo' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'OffsetInfo' attribute.</exception>
        OffsetInfo OffsetInfo { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'PathLength' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'PathLength' attribute.</exception>
        [CLSCompliant(false)]
        ushort PathLength { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Payload' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Payload' attribute.</exception>
        CoreXmlBlob Payload { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'PayloadCRC' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'PayloadCRC' attribute.</exception>
        [CLSCompliant(false)]
        uint PayloadCRC { get; set; }
    }

    /// <summary>
    /// represents interface version data
    /// 
    ///  attention: len must by kept at 64 Bytes in total : any version change must check 
    ///  */
    /// 
    /// </summary>
    [CLSCompliant(false)]
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IInterfaceVersionData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'BlockName' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'BlockName' attribute.</exception>
        string BlockName { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'BlockRID' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'BlockRID' attribute.</exception>
        [CLSCompliant(false)]
        uint BlockRID { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Context' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Context' attribute.</exception>
        InterfaceContext Context { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'ErrorStore' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'ErrorStore' attribute.</exception>
        CoreXmlBlob ErrorStore { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'HasNamespace' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'HasNamespace' attribute.</exception>
        bool HasNamespace { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'HighestIdentUId' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'HighestIdentUId' attribute.</exception>
        int HighestIdentUId { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'InterfaceModified' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'InterfaceModified' attribute.</exception>
        DateTime InterfaceModified { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'MemberDeletedChangeCounter' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'MemberDeletedChangeCounter' attribute.</exception>
        [CLSCompliant(false)]
        ushort MemberDeletedChangeCounter { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'OMSpTypeModified' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'OMSpTypeModified' attribute.</exception>
        DateTime OMSpTypeModified { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'OffsetModified' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'OffsetModified' attribute.</exception>
        DateTime OffsetModified { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'ParameterModified' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'ParameterModified' attribute.</exception>
        DateTime ParameterModified { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'SetPointCount' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'SetPointCount' attribute.</exception>
        [CLSCompliant(false)]
        ushort SetPointCount { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'SourceObjectID' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'SourceObjectID' attribute.</exception>
        string SourceObjectID { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'State' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'State' attribute.</exception>
        InterfaceState State { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'StructureModified' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'StructureModified' attribute.</exception>
        DateTime StructureModified { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'SubTypeVersionChangeCount' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'SubTypeVersionChangeCount' attribute.</exception>
        [CLSCompliant(false)]
        ushort SubTypeVersionChangeCount { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'TComSize' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'TComSize' attribute.</exception>
        [CLSCompliant(false)]
        uint TComSize { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'TrackingGuid' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'TrackingGuid' attribute.</exception>
        Guid TrackingGuid { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'TrackingHistory' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'TrackingHistory' attribute.</exception>
        CoreBlob TrackingHistory { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Version' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Version' attribute.</exception>
        InterfacePartVersion Version { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'VolatileAreaSize' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'VolatileAreaSize' attribute.</exception>
        [CLSCompliant(false)]
        uint VolatileAreaSize { get; set; }
    }

    /// <summary>
    /// represents the attributes from <i>LibraryUtils/ObjectBuildingBricks/Make/MakeData</i>
    /// 
    /// 
    /// </summary>
    [CLSCompliant(false)]
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IMakeData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'BodyCompileState' attribute.
        /// </summary>
        BodyCompileState BodyCompileState { get; set; }

        /// <summary>
        /// This read/write property gets/sets the value of the 'CheckName' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'CheckName' attribute.</exception>
        [System.Obsolete("The attribute is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
            "its use should be avoided")]
        bool CheckName {get;set;}
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'CheckNumber' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'CheckNumber' attribute.</exception>
        [System.Obsolete("The attribute is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
            "its use should be avoided")]
        bool CheckNumber {get;set;}

        /// <summary>
        /// This read/write property gets/sets the value of the 'InterfaceState' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'InterfaceState' attribute.</exception>
        InterfaceState InterfaceState {get;set;}
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'InterfaceTypeUnknown' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'InterfaceTypeUnknown' attribute.</exception>
        bool InterfaceTypeUnknown {get;set;}
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Level' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Level' attribute.</exception>
        MakeLevel Level {get;set;}

        /// <summary>
        /// This read/write property gets/sets the value of the 'OffsetsValid' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'OffsetsValid' attribute.</exception>
        bool OffsetsValid {get;set;}
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'RenameBlockingIdents' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'RenameBlockingIdents' attribute.</exception>
        string RenameBlockingIdents {get;set;}
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'RenumberBlockingIdents' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'RenumberBlockingIdents' attribute.</exception>
        [System.Obsolete("The attribute is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
            "its use should be avoided")]
        string RenumberBlockingIdents {get;set;}
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'ResponsibleClient' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'ResponsibleClient' attribute.</exception>
        string ResponsibleClient {get;set;}
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'SeqIndex' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'SeqIndex' attribute.</exception>
        [CLSCompliant(false)]
        ushort SeqIndex {get;set;}
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'SeqNo' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'SeqNo' attribute.</exception>
        [CLSCompliant(false)]
        ushort SeqNo {get;set;}
    }

    /// <summary>
    /// represents the attributes from <i>Control/ObjectBuildingBricks/Object/SnapShotData</i>
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ISnapshotData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'ClassicBuffer' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'ClassicBuffer' attribute.</exception>
        CoreBlob ClassicBuffer { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'RetainBuffer' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'RetainBuffer' attribute.</exception>
        CoreBlob RetainBuffer { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'SnapshotTimestamp' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'SnapshotTimestamp' attribute.</exception>
        DateTime SnapshotTimestamp { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Timestamp' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Timestamp' attribute.</exception>
        DateTime Timestamp { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'VolatileBuffer' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'VolatileBuffer' attribute.</exception>
        CoreBlob VolatileBuffer { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'XmlPayload' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'XmlPayload' attribute.</exception>
        [System.Obsolete("The attribute is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
            "its use should be avoided")]
        CoreXmlBlob XmlPayload {get;set;}
    }

    /// <summary>
    /// represents the attributes from <i>Control/ObjectBuildingBricks/Object/TimestampData</i>
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ITimestampData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'CodeModified' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'CodeModified' attribute.</exception>
        DateTime CodeModified { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'InterfaceModified' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'InterfaceModified' attribute.</exception>
        DateTime InterfaceModified { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'LoadRelevantModified' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'LoadRelevantModified' attribute.</exception>
        DateTime LoadRelevantModified { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'Modified' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'Modified' attribute.</exception>
        DateTime Modified { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'OMSpTypeModified' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'OMSpTypeModified' attribute.</exception>
        DateTime OMSpTypeModified { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'OffsetRelevantModified' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'OffsetRelevantModified' attribute.</exception>
        DateTime OffsetRelevantModified { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'ParameterModified' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'ParameterModified' attribute.</exception>
        DateTime ParameterModified { get; set; }
        
        /// <summary>
        /// This read/write property gets/sets the value of the 'StructureModified' attribute.
        /// </summary>
        /// <exception cref="CoreException">CoreErrors_cpp.Attribute_ReadAccessDenied: The method FinishAccess() was not yet called for the 'StructureModified' attribute.</exception>
        DateTime StructureModified { get; set; }
    }
    
    /// <summary>
    /// The Interface Context definitions
    /// </summary>
    [Flags]
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum InterfaceContext : int
    {
        /// <summary>
        /// no special context
        /// </summary>
        Undef      = 0,

        /// <summary>
        /// the context of a class
        /// </summary>
        Class      = 0x01 + 0x02 + 0x04,

        /// <summary>
        /// the context of an enum
        /// </summary>
        Enum       = 0x02 + 0x04,

        /// <summary>
        /// the context of an array DB
        /// </summary>
        ArrayDB    = 0x01 + 0x04,

        /// <summary>
        /// the context of a DB
        /// </summary>
        DB         = 0x04,

        /// <summary>
        /// the context of an FC block
        /// </summary>
        FC         = 0x01 + 0x02,

        /// <summary>
        /// the context of an FB block
        /// </summary>
        FB         = 0x02,

        /// <summary>
        /// the context of a UDT block
        /// </summary>
        UDT        = 0x01,

        /// <summary>
        /// mask for the block type bits in the context
        /// </summary>
        BlockTypeMask = 0xF,

        /// <summary>
        /// the access is symbolic only and no symbolic offsets have to be computed
        /// </summary>
        SymbolicAccessOnly = 0x0010,

        /// <summary>
        /// block contains additional classic PLC data (w/o Vtabs)
        /// </summary>
        ClassicPLC = 0x0020,

        /// <summary>
        /// package from system library
        /// </summary>
        FromSystemLibrary = 0x0040,

        /// <summary>
        /// instance created/can create only in typelibrary
        /// </summary>
        InsideTypeLibrary = 0x0080,

        /// <summary>
        /// Part of a failsafe block
        /// </summary>
        FailsafeBlock = 0x0100,

        /// <summary>
        /// uses BitBool as access mode. Determined through make
        /// </summary>
        UsesBitBoolOnly = 0x8000,

        /// <summary>
        /// static section should be aligned to 64bit
        /// </summary>
        StaticSectionAlign64 = 0x10000,

        /// <summary>
        /// Set if we have 12-Offsets 1200V3
        /// </summary>
        Offsets1200V3 = 0x20000,

        /// <summary>
        /// Nested structures are rebuilt
        /// 
        /// This flag controls if the layout of the static section is merged during download or if the old layout is used.
        /// </summary>
        MergeStaticSection = 0x40000,

        // The names the block interface (part 010) filters contexts by: the classic PLC bit and the two structure layouts.
        S7_300_400 = ClassicPLC,

        WITH_OLD_STRUCT = 0x80000,

        WITH_NEW_STRUCT = 0x100000,
        // Members the PLC languages name that this copy lacked (where no use reads the value, it follows the last one).
        // Where the block interface reads one as a first-commit context (FromSystemLibrary =
        // Has(SystemLibrary), IsClassicPLC = Has(NonPartition), SetClassicPLC(Has(PlcLanguage3)),
        // GenerateOffsets1200V3 = Has(GenerateVersion12002), InsideLibraryType = Has(InLibrary),
        // m_IsTypeLibElement = Has(TypeLib)), it is that context.
        // The block types the block interface switches on (OffsetStorage, GetBlockTypeFamily) are
        // the first-commit block types; flags it tests that no first-commit context means take
        // the free bits 0x0400, 0x2000, 0x200000 and 0x80000000.
        AllowFormalConstant = 1048577,
        Array = ArrayDB,
        BL_OB = 1048579,
        Block = 1048580,
        BlockFunctionBlock = FB,
        BlockInProgram = 1048582,
        BlockInterfaceObtainNeededForSource = 1048583,
        BlockSDB = 1048584,
        BlockTypeBrivobexStructuredDataBlock = 1048585,
        BlockTypeDataBlock = 1048586,
        BlockTypeStructuredDataBlock = 1048587,
        BlockTypeTypeData = 1048588,
        BoolInDB = HasByteBool,
        BrivobexLib = 1048590,
        CFCLib = 1048591,
        Classic = ClassicPLC,
        CollectiveRoot = 1048593,
        CommonDataBlock = 1048594,
        CreatedForSystemLibrary = FromSystemLibrary,
        DATA_TYPE = 1048596,
        DBFailsafe = FailsafeBlock,
        DB_GLOBAL = DB,
        DB_INSTANCE = 1048599,
        DataBlock = DB,
        Draft = 1048601,
        ExtendedFb = 1048602,
        FB_LIKE = FB,
        FUNCTION = 1048604,
        FUNCTION_BLOCK = 1048605,
        FUNCTION_BLOCK_RELATED_DATA_BLOCK = 1048606,
        FailSafe = FailsafeBlock,
        Failsafe = FailsafeBlock,
        Fb = FB,
        Fc = FC,
        FromExtLibDB = 1048611,
        FromLibrary = 1048612,
        Function = FC,
        FunctionBlock = FB,
        FunctionCall = FC,
        GLOBAL_DATA_BLOCK = 1048616,
        HasByteBool = 0x0400,
        Idb = 0x200000,
        Instance = 1048619,
        InterfaceFreezed = 1048620,
        InterfaceRootContext = 1048621,
        InvalidSourceBlock = 1048622,
        IsConsistencyCompile = 1048623,
        IsConstant = 0x2000,
        IsFailsafe = FailsafeBlock,
        IsKnowhowProtected = 1048626,
        IsLibElement = 1048627,
        IsLibType = 1048628,
        IsMakeReusable = 1048629,
        IsMasterCopy = 1048630,
        IsNumberOnlyModified = 1048631,
        IsOarReuse = 1048632,
        IsSysLib = InsideTypeLibrary,
        IsVersionElement = 1048634,
        Library = 1048635,
        LibraryComparisonIsRunning = 1048636,
        LibraryType = 1048637,
        LocalDataBlock = 1048638,
        MasterMultiInstanceFB = 1048639,
        MemberAsSymbol = SymbolicAccessOnly,
        MultiFBT = 1048641,
        NO_CONTEXT = Undef,
        None = 1048643,
        // The block interface's name of a function's context (GetBlockTypeFamily gives it the FC family).
        OBJECT = FC,
        ORGANIZATION_BLOCK = 1048645,
        OT = 1048646,
        Offsets120VerBit = Offsets1200V3,
        OffsetsV3 = Offsets1200V3,
        OneUnitMemberAccessError = 1048649,
        OnlySymbolicAccess = SymbolicAccessOnly,
        PlcLanguage2 = 1048651,
        PlcLanguage3 = ClassicPLC,
        PlcLanguage4 = Offsets1200V3,
        PlcLanguage5 = 1048654,
        Prepared = 1048655,
        ProgLanguageMask = 1048656,
        ProtectedPart = 1048657,
        ResolvedInterface = 1048658,
        SFB = 1048659,
        SFB_FB = 1048660,
        SFB_FC = 1048661,
        SFC = 1048662,
        STL = 1048663,
        SchneiderEPLCompatibility = 1048664,
        SeparateFunctionBlock = 1048665,
        Snapshot = 1048666,
        SourceFile = 1048667,
        StructRidAssigned = 1048668,
        SymAccessEnabled = SymbolicAccessOnly,
        SystemDefined = 1048670,
        SystemLibType = 1048671,
        SystemLibrary = FromSystemLibrary,
        SystemLibraryUsage = FromSystemLibrary,
        TemporaryRoot = 1048674,
        TypeLib = InsideTypeLibrary,
        TypeLibrary = InsideTypeLibrary,
        TypeLibraryElement = InsideTypeLibrary,
        TypeLibraryShared = 1048678,
        Udt = UDT,
        Undefined = 1048680,
        UserDefinedDataType = UDT,
        UserParameterized = 1048682,
        VERSION_MASK = 1048683,
        ValueType = 1048684,
        ViewOfSnapshot = 1048685,
        // Members the callers name that this copy lacked.
        CheckBitOffsetCompatibility = 512,
        GenerateVersion12002 = Offsets1200V3,
        HasSymbols = 2048,
        HasUserAdministration = 4096,
        InLibrary = InsideTypeLibrary,
        IsFromLib = 16384,
        NonPartition = ClassicPLC,
        This_TypeLibrary = 8,
        Referenced_TypeLibrary = 1 << 22,
        IdbDefinition_Template = 1 << 23,
        TypeLibrary_Mask = 1 << 24,
        OwnedByVersion = 1 << 25,
        FCOrFCSource = 1 << 26,
        GlobalDbOrGlobalDbSourceFB = 1 << 27,
        // The block interface's name of a global data block's context (GetBlockTypeFamily reads it as DB_GLOBAL).
        GlobalDb = DB,
        LibraryElement = 1 << 29,
        MS10xTarget = 1 << 30,
        RequiredStepVersion = unchecked((int)0x80000000),
        GlobalDB_Structured = 1073741826,
        GlobalDB_Structured_IEC = 1073741827,
        InstanceDB_Structured = 1073741828,
        GlobalDbOrGlobalDbSourceFC = 1073741829,
        FBSource = 1073741830,
        FC_WithParamTypeLibFB = 1073741831,
        NamedValueType = 9,
        Struct = 10,
    }

    /// <summary>
    /// property 22 of <jp>Library/Attachment/Profile/LibraryData</jp>: kind of type
    /// 
    /// 
    /// </summary>
    [Flags]
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum InterfaceLibraryFlag : short
    {
        None = 0,

        IsFBT = 0x1,

        UserHidden = 0x2,

        InstrGuid = 0x4,
        // Members the PLC languages name that this copy lacked: those the code tests or sets as a
        // whole value get a bit of their own (UseInstrGuid is InstrGuid); those only ever added in are None.
        CSideProtectedFuC = None,
        CtValue = 0x8,
        DefaultLibraryBlock = 0x10,
        HasTypeId = 0x40,
        HasUnsafeInterface = None,
        IsFakeRoot = 0x80,
        ParamLimited = 0x100,
        SiemensFlag = 0x200,
        SystemLibraryRoot = 0x400,
        TemplateType = 0x800,
        UseInstrGuid = InstrGuid,
        UseInterface = 0x2000,
        LockConcreteVersion = 32,
        // The bit the block interface tests before copying a library element by its instruction type guid (a free bit
        // of its own).
        NotRetrieved = 0x1000,
    }

    /// <summary>
    /// property 18 of <jp>Library/Attachment/Profile/LibraryData</jp>: kind of part
    /// 
    /// </summary>
    [Flags]
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum InterfacePartFlag : byte
    {
        None,

        NoCopy,
        // Members the PLC languages name that this copy lacked (values follow the last one; those the interface tests as
        // flags: FlagNoCopy is NoCopy, NONE is None, the container preload and no-shadow flags have bits of their own).
        Autogenerated = 2,
        ContainerPreLoad = 16,
        FlagNoCopy = NoCopy,
        IgnoreSourcePart = 5,
        NONE = None,
        NoShadow = 32,
        VersionElementUpdated = 8,
    }

    /// <summary>
    /// property 17 of <jp>Library/Attachment/Profile/LibraryData</jp>: kind of part
    /// 
    /// 
    /// @see OM_SpInterfaceAttachment (2000)  OM_SpBlockSource (2010)  OM_SpDBSource (2020)  OM_SpClassInterfaceAttachment (5000)  OM_SpDataTypeSource (2030)  OM_SpClassSource (2040)  OM_SpStructure (2)  OM_SpInputSection (5)  OM_SpOutputSection (6)  OM_SpInOutSection (7)  OM_SpStaticSection (8)  OM_SpTempSection (9)  OM_SpReturnSection (10)  OM_SpConstantSection (11)  OM_SpValues (0x20000000)  OM_SpComments (0x20000001) OM_SpOriginalValues (0x20000002)
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum InterfacePartKind : byte
    {
        Undef = 0,

        BlockSource = 1,     /* is Structure */

        DBSource = 2,        /* is Structure */

        DataTypeSource = 3,  /* is Structure */

        ClassSource = 4,     /* is Structure */

        Structure = 30,      /* Is type container*/

        InputSection  = 31,

        OutputSection = 32,

        InOutSection  = 33,

        StaticSection = 34,

        TempSection   = 35,

        ReturnSection = 36,
        
        ConstantSection = 39,

        Values             = 100,

        Comments           = 101,

        UDAs               = 102,

        OriginalValues     = 110,

        // The names the block interface (part 010) uses for the same kinds; SubClass marks "take the kind from the part data".
        Undefined = Undef,

        Input = InputSection,

        Constants = ConstantSection,

        SubClass = 255,
        // Members the callers name that this copy lacked.
        Attributes = 5,
        BitArrayValues = 6,
        Body = 7,
        BufferedParameter = 8,
        CalParams = FB,
        CalStructParams = Datatype,
        Comment = 11,
        CommentPart = 12,
        ComplexComposite = FB,
        ConstantLocal = 14,
        CrossReferenceMask = 15,
        Datatype = 16,
        DefaultValue = 17,
        EmbraceProcl = 18,
        ExtendClassification = 19,
        Extension = 20,
        ExtensionMemory = 21,
        ExtensionPart = 22,
        ExternalTypeReferenceCache = 23,
        ExternalTypes = 24,
        // The roots 010's part factory makes (FB with the sections, FC empty, as for a library block, IDB) are the ones its part reader
        // reads as StaticInterface, Libblock and InstanceDB, its check and repair names CalParams, IdbDataBlockData and IdbBlockData,
        // and its offset storage (with OT) ComplexComposite, SimpleComposite and TechnologyObject.
        FB = 25,
        FC = 26,
        FcParamReturn = 27,
        FcParamTemp = 28,
        FunctionBlockInterface = 29,
        HierarchicalIds = 37,
        IDB = 38,
        Idb = IDB,
        IdbBlockData = IDB,
        IdbDataBlockData = FC,
        InOut = 43,
        InputOutputInout = 44,
        InputOutputInoutReturn = 45,
        InputOutputInoutUpwardCompatibility = 46,
        InstanceDB = IDB,
        InstanceDBImports = 48,
        InstanceDBOutdatedImports = 49,
        Interface = 50,
        Libblock = FC,
        Library = 54,
        LibraryTemplate = 55,
        Metadata = 56,
        None = Undef, // no part kind: the check and repair expects it for block families it does not support
        NotSet = SubClass, // the structural parts' kind: taken from the part data, as SubClass
        OMSpType = 59,
        OT = 60,
        OriginalConstants = 61,
        Output = 62,
        Parameter = 68,
        ProjectLib = 69,
        PublicVariants = 70,
        RETURN = 71,
        ReturnValueDefinition = 72,
        Root = 73,
        SFB = 74,
        STRUCT = 75,
        Section = 76,
        SectionAndRoot = 77,
        SimpleComposite = FC,
        SourceCommentSuccessors = 79,
        SourceDefinition = 80,
        Static = 81,
        StaticInterface = FB,
        StaticTemparyConst = 83,
        StaticTemparyConstUpwardCompatibility = 84,
        Struct = 85,
        StructureRoot = 86,
        TechnologyObject = OT,
        Temp = 88,
        TypeExtension = 89,
        TypeOfType = 90,
        UDAsPart = 91,
        Uda = 92,
        UdtDeclarationPart = 93,
        UserDefinedAttribute = 94,
        VTableWithLibrariesUpwardCompatibility = 95,
        Value = 96,
        Variants = 97,
        Version = 98,
        VersionedPB = 99,
        Virtual = 103,
        // Members the callers name that this copy lacked.
        S = 104,
        Container = 1,
        PlcFunctionBlock = 30,
        PlcDataType = 105,
        PlcFunction = 106,
        GlobalDB = 107,
        NamedValueType = 108,
    }


    /// <summary>
    /// format version of min interface part version attribute
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum InterfacePartVersion : short
    {
        Undef   = 0,

        V13_01  = 1,

        V14_00  = 2,

        V14_01  = 3,

        V15_00  = 5,

        V15_01  = 6,

        V16_00  = 7,

        V17_00  = 9,

        V18_00  = 10,

        V18_01  = 12,

        V19_00  = 14,

        V20_00  = 16,

        V21_00  = 18,

        // Format version 9 under the name the block interface (part 010) gives it.
        V09 = V17_00,

        /* NEW entries must be appended. no update of min version for deleted data structures */
        // Members the PLC languages name that this copy lacked (values follow the last one). The format versions Vnn are the
        // members above of value nn: the block interface maps the project versions V14 to V21 onto V02 to V18 as these map;
        // V13_8_4, from which on root versions are never reset, is the V13 one.
        Model2000 = 19,
        V02 = V14_00,
        V03 = V14_01,
        V05 = V15_00,
        V06 = V15_01,
        V07 = V16_00,
        V1 = V13_01,
        V10 = V18_00,
        V12 = V18_01,
        V13_8_3 = 28,
        V13_8_4 = V13_01,
        V14 = V19_00,
        V16 = V20_00,
        V18 = V21_00,
        Version2 = 33,
    }


    /// <summary>
    /// Interface State Flags
    /// </summary>
    [Flags]
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum InterfaceState : int
    {
        /// <summary>
        /// empty state
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// all interface checksums concerning validity of declaration
        /// Don't forget to update the check state in meta kimi
        /// </summary>
        CheckAll = NeedTypeCheck + NeedNameCheck + NeedValueCheck + ErrorStoreInvalid,

        /// <summary>
        /// checksum concerning validity of declaration: Type check needed
        /// </summary>
        NeedTypeCheck = 0x0001,

        /// <summary>
        /// checksum concerning validity of declaration: Name check needed
        /// </summary>
        NeedNameCheck  = 0x0002,

        /// <summary>
        /// checksum concerning validity of declaration: Value check needed
        /// </summary>
        NeedValueCheck = 0x0004,

        /// <summary>
        /// LDR's error store inconsistent until the next analyze
        /// </summary>
        ErrorStoreInvalid = 0x0010,

        /// <summary>
        /// LDR has value warnings in store
        /// </summary>
        HasValueWarningsOnly = 0x0020,

        /// <summary>
        /// LDR's tracking history is invalid and will be rebuild on next make
        /// </summary>
        TrackingHistoryInvalid = 0x0100,

        /// <summary>
        /// LDR's tracking guid needs to be rebuild on next make
        /// </summary>
        RequestNewTrackingGuid = 0x0200,

        /// <summary>
        /// block uses symbolic constants with value but no structure information
        /// </summary>
        UsesValueConstants = 0x0400,

        /// <summary>
        /// block uses symbolic constants with value and structure information
        /// </summary>
        UsesStructuralConstants = 0x0800,

        /// <summary>
        /// has Values with Bbs
        /// </summary>
        HasValuesWithBlockNames = 0x1000,

        /// <summary>
        /// current extension memory is a preset extension memory
        /// </summary>
        ExtensionMemoryActive = 0x2000,

        /// <summary>
        /// block is fixed memory layout block
        /// </summary>
        FixedMemoryLayout = 0x4000,

        /// <summary>
        /// contains information that temp offsets are invalid (e.g. sizes)
        /// </summary>
        TempOffsetsInvalid = 0x8000,

        /// <summary>
        /// Set to allow big negative offsets
        /// </summary>
        ForceRebuildOffsets = 0x100000,

        /// <summary>
        /// attribute is set (and never cleared) when TIA tools are freezing an interface
        /// </summary>
        InterfaceFreezed = 0x200000,

        /// <summary>
        /// block was copied and requires multiple update, LAD/FBD update on open module
        /// </summary>
        BlockCopied = 0x400000,

        /// <summary>
        /// attribute is set when an undo was used and attribute gets toggled after each undo
        /// </summary>
        UndoToggleFlag = 0x800000,

        RequiresMakeLevelWithIdents = 0x1C04,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AccessorErrorDirty,
        AccessorExternalDirty,
        AppliedTransitionFlags,
        BuiltInBlock,
        Busy,
        CdbFingerprintNcns,
        CheckLibRef,
        CheckOverrideOffsetStorage,
        Checked = 0x10000000,
        CheckedConsistent = 0x1C0E,
        ChecksumRelevant,
        CompileCheck,
        CompileDirty = 0x04000000,
        CompileError = 0x1C12,
        CompileUpdateNeededIDB,
        Compiled,
        Compiling,
        ConstantKinds = UsesStructuralConstants,
        CopyScheduled = 0x1C17,
        Deserializing,
        DirectFromClass,
        EnableUseRetainEntryPointsForOptimized = ExtensionMemoryActive,
        Encrypted = 0x1C1B,
        Error,
        ErrorStoreCleanupRequired = ErrorStoreInvalid,
        ExtensionMemoryChanged = 0x1C1E,
        ExternallyUsedTypeUpdated,
        ForSerializePurposes,
        FvOrSvFound,
        GlobalSourceGUIDncns,
        HasBitOffset64Bool,
        HasConstAndSysAttrs = UsesStructuralConstants,
        // Free bits of their own: StorageInOut masks them out of the compile state it replaces.
        HasErrorMessage = 0x0040,
        HasErrors = 0x1C26,
        HasLibraryElement = UsesStructuralConstants,
        HasLibraryValues = 0x1C28,
        HasMessages,
        HasNoOffsets,
        HasUnderlyingIdInOperand,
        HasUnknownType,
        HasValidWarnings = 0x01000000, // Guess: own flag bits, as the callers combine the two.
        HasValidWarningsOnly = 0x02000000,
        HasValueDirty,
        HasValueValid,
        IgnoreExportedState,
        InErrors,
        InstanceDb,
        InvalidInterface,
        IsBitOffsetsModified,
        IsErrorFree,
        KnowHowModified,
        LanguageLevelValidation = 0x00010000,
        LibOutOfDate = 0x0200000B,
        Loading,
        MayHaveUndeclaredSymbolicMemberTypes,
        MemberErrors1,
        MemoryImplChanged,
        MightBeExternalAccessibleBlockInterface = 0x0080, // (see HasErrorMessage)
        MigrationFile = 0x02000011,
        ModifiedDataImportValues = HasValueWarningsOnly,
        ModifiedInitialData = NeedValueCheck,
        ModifiedInterface = 0x02000014,
        ModifiedNames = NeedNameCheck,
        ModifiedTypes = NeedTypeCheck,
        NeedCommentCheck = 0x00080000,
        NeedsRecompile = 0x02000018,
        NewMappingByCanonicalOffsets = NeedValueCheck,
        NewMappingByName = NeedNameCheck,
        NewMappingByStructuralPosition = NeedTypeCheck,
        NewOffsetHandling = 0x40000000,
        NoNamespacesLib = 0x0200001D,
        NotCompiled,
        OffsetInconsistent,
        OffsetsAreValidPerDefault,
        OffsetsNotCalculated,
        OffsetsValid,
        OnlySetPointMemberOffsetCalculation,
        OverwriteIdents,
        PaddingByte,
        PositionMapping = UsesValueConstants,
        PositionMappingVec2 = 0x02000027,
        PurgeTemporaryInterface = 0x08000000,
        Rebuild = 0x02000029,
        RebuildInterfaceDone,
        RecalculateExtensionMemory = 0x00040000,
        RecalculateOffsets = 0x00020000,
        RefreshFblockType = 0x0200002D,
        RefreshVersionRootAndTypeInfo,
        ResetHasBeenPerformed,
        ResetOffsetsOnStructureChange,
        // A free bit of its own: the version element clears it from the state it stores, and as 0x2000031
        // that cleared NeedTypeCheck, ErrorStoreInvalid, HasValueWarningsOnly and HasValidWarningsOnly too
        // (SnapshotTamed pinned).
        RuntimeCritical = unchecked((int)0x80000000),
        SnapshotTamed = 0x02000032,
        StartValues = NeedValueCheck,
        StartValuesOffsetRebuild = 0x02000034,
        StoreInterface,
        Structural,
        TemplateModified,
        TextGUIDNcns,
        TypeAccessible,
        Unknown = None,
        UpdateErrorDirty = 0x0200003B,
        UsesConstants = UsesValueConstants,
        ValueReferenceFound = 0x20000000,
        WrongTempSectionOffsets = TempOffsetsInvalid,
        sameOnTarget = 0x0200003F,

        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Unavailable = 8,

        // Names the declaration tests for the checks and states above (MemberRoot refreshes names,
        // types and values on NameNotUpdated, TypeNotUpdated and ValuesDirty; IsFixedMemoryLayout,
        // IsExtensionMemoryActive and IsFreezedInterface read the others): the same members.
        NameNotUpdated = NeedNameCheck,
        CheckNames = NeedNameCheck,
        TypeNotUpdated = NeedTypeCheck,
        ValuesDirty = NeedValueCheck,
        NeedStartValueCheck = NeedValueCheck,
        FreezedInterface = InterfaceFreezed,
        FixedMemoryLayoutMask = FixedMemoryLayout,
        ExtensionMemory = ExtensionMemoryActive,
        ExtensionMemoryManager = ExtensionMemoryActive,
        // The block interface's extension memory data mirrors its activation into this state (IsActivated),
        // which IsExtensionMemoryActive reads back as ExtensionMemory: the same member.
        LogicalStateCanceled = ExtensionMemoryActive,
        UpdateTrackingGuid = RequestNewTrackingGuid,
        // The state from which on the make reads an object's interface as loaded (only compared): the next
        // free value after the highest (NewOffsetHandling).
        Loaded = 0x40000001,
    }

    /// <summary>
    /// The values below must not be changed.
    /// If a new make level is added a low value makes sense. Then relevant_mask must also be updated.
    /// </summary>
    [Flags, GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum MakeLevel : short
    {
        /// <summary>
        /// a mask for all relevant bits
        /// </summary>
        MakeRelevant = None | Externals | ContainsAbsoluteAccesses |
                       Body | Interface | InterfaceWithIdents | NameChanged | NumberChanged |
                       SymbolInfoChanged | DeepCheck,

        /// <summary>
        /// Make None
        /// </summary>
        None = 0,

        /// <summary>
        /// code has invalid block parameters or method pointers in dll
        /// </summary>
        Externals = 1,

        /// <summary>
        /// code has invalid block parameters
        /// </summary>
        ContainsAbsoluteAccesses = 2,

        /// <summary>
        /// code has invalid or no structured information attached
        /// </summary>
        Body = 4,

        /// <summary>
        /// interface (container) is invalid (assigned to block) or code has invalid interface access, including idents and structured information 
        /// </summary>
        InterfaceWithIdents = 8 + 16,

        /// <summary>
        /// interface (container) is invalid (assigned to block) or code has invalid interface access
        /// </summary>
        Interface = 8,

        /// <summary>
        /// a object name of IdBondary has changed. can rebind with bound tree
        /// </summary>
        NameChanged = 32,

        /// <summary>
        /// a object number of IdBondary has changed. can rebind with bound tree
        /// </summary>
        NumberChanged = 64,

        /// <summary>
        /// Only symbolic information has changed. State stored in BlendFrom
        /// </summary>
        /// <remarks>internal</remarks>
        SymbolInfoChanged = 128,

        /// <summary>
        /// Make: Do an Interface Indents make even when ErrorStore is valid for S7 BRIVOBEX shared DBs
        /// </summary>
        DeepCheck = 256,

        /// <summary>
        /// the MakeLevel is not supported
        /// </summary>
        NotSupported = 1024 * 4,

        /// <summary>
        /// Block is contained in a system type library, not responsible. Parent type library needs to take overhead.
        /// </summary>
        NotResponsible = 1024 * 16,

        /// <summary>
        /// mask for make_skip_flags
        /// </summary>
        SkipByMake = unchecked((short)0x8000),
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AdvancedCheck,
        AffectMyCallers,
        All,
        AllCoreAttributesExceptContentAndOptional,
        Api,
        AreBinariesUpToDate,
        BIStructure,
        BIStructureAffected,
        BLOCK,
        BeingMade,
        BincodeNotChanged,
        BlockMemoryMayHaveChanged,
        BuildCode,
        COSleepyMake,
        CalleeReset,
        ChangedInterfaceNeeded,
        CheckOnly,
        CodeGeneration,
        CodeValid,
        CommandImplicitRegisterPassing,
        CompileBlock,
        CompileBlockAndAllDependents,
        CompileCurrentBlock,
        CompileDependents,
        CompileInterface,
        Complete,
        CreateTypes,
        Created,
        Default,
        DependentCoreObjects,
        DependentReadOnlyObjects,
        Empty,
        EnvironmentChanged = NameChanged,
        ErrorAddInfo = unchecked((short)0x8022),
        ExtNameModified,
        ExtSrcCompileRequired,
        ExtSrcModified,
        FailSafeDataType,
        Faulty,
        FinishedAllOutline_CheckFinalState,
        FinishedSyntaxCheck,
        ForceCompile,
        ForceMake,
        FunctionAccessible,
        GeneratableCompile,
        GeneratableModified,
        GlobalVariableUpdated,
        HwChanged,
        INTERFACE = Interface,
        Idle = unchecked((short)0x8032),
        Ignored,
        InterfaceConsistent = NumberChanged,
        InterfaceIsNotCoupled = unchecked((short)0x8035),
        InterfaceMayHaveChanged,
        InterfaceRelevant,
        InterfaceRelevantMakeLevels,
        InterfaceToCheck,
        InvestigationRequired,
        IsLibraryElement,
        IsNotAssignable,
        KnowHow,
        Live,
        Loaded,
        LocalSrcModified,
        LogicNotSupported,
        MajorCodeModification,
        MakeBlock = Interface | Body,
        MakeBlockCheck = unchecked((short)0x8044),
        MakeBody = Body,
        MakeChangedBlockBody = Body,
        MakeDeep = DeepCheck,
        MakeForTypLib = unchecked((short)0x8048),
        MakeInterface = Interface,
        MakeInterfaceCheck = NumberChanged,
        MakeSequence = unchecked((short)0x804b),
        MakeSymbol = NameChanged,
        MakeTypeInstance = unchecked((short)0x804d),
        Missing,
        Modified,
        ModifiedIoProxy,
        NameModified = NameChanged,
        NameValid = unchecked((short)0x8052),
        NeedsCheckIdent,
        NeedsCompileInterface,
        NeedsMake,
        // 012's PostCompilePhase tests 'makeLevel != No' where its twin tests 'makeLevel != 0': no make level left.
        No = None,
        NotCompilable = unchecked((short)0x8057),
        NotNecessary,
        NumberModified = NumberChanged,
        OffsetsValid = unchecked((short)0x805a),
        PlcBlockGroup = DeepCheck,
        ReCompile = unchecked((short)0x805c),
        Released,
        Rename,
        Renumbered,
        RequestSymbolInformation,
        SelectedElement,
        SignatureChanged,
        StructureOnly,
        Syntax,
        Uncheck,
        Undefined,
        cleanup,
        empty,
        preCompile,
        regenerate,
        toRegenerate,
        touch,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        AddOn = 16,
        BusinessLogic = 512,
        Editor = 1024,
        SymbolicInformation = SymbolInfoChanged,
        NetworkLineOperation = 1 << 13,
        UploadFromControllerUniversal = 12,
        ExternalSourceReference = 13,
        GraphicalCodeUsedForGeneration = 14,
        Code = 15,
        AbsoluteAccessReferences = ContainsAbsoluteAccesses,
        Recompile = 18,
        MakeLevelCompileDependent = CompileDependents,
        // Named by the safety integration (073): a change of the external dependencies is Externals; SiMoNet a flag of its own (a free bit).
        ExternalDependenciesChanged = Externals,
        SiMoNet = 1 << 11,
    }

}
namespace Siemens.Welrator.Lang.ModelAccess
{
    using System;
    using Siemens.Automation.ObjectFrame;
    
    /// <summary>
    /// Common provider interface to various model accesses
    /// </summary>
    internal interface IInstanceProvider
    {
        /// <summary>
        /// Accessor to the underlying core object
        /// </summary>
        ICoreObject Instance { get; }
        
        /// <summary>
        /// Indicates whether the underlying core object exists or not (at least one
        /// requirement for retrieving a model access never yet created is that the
        /// underlying core object exists)
        /// </summary>
        bool InstanceExists { get; }
    }
    
    /// <summary>
    /// Common interface for model bindings sections
    /// </summary>
    public interface IModelAccess<TAccess>
    {
        /// <summary>
        /// Indicates whether the model access can be create through CreateIfNecessary or not, because the underlying core 
        /// object required for holding the model access exist or not
        /// </summary>
        bool InstanceExists { get; }
        
        /// <summary>
        /// Accessor to the strongly typed model access
        /// </summary>
        TAccess ModelAccess { get; }

        /// <summary>
        /// Create the optional section on demand on the parent (if necessary), e.g for those MAFs which are created lazily, to enable access 
        /// to sections which are not created by default like extensions are (but which don't depend on the parents data), to call
        /// initialize methods on the newly created section and to bind the new section to its 'parents' model access (cache)
        /// 
        /// Does nothing if the MAF was created before
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Thrown if the section is not optional. It's always initialised by definiiton and all sections can be accessed through
        /// ModelAccess properties without calling this method
        /// </exception>
        TAccess CreateIfNecessary();
    }
}
namespace Siemens.Welrator.Lang.ModelAccess.Blocks
{
    using System;

    /// <summary>
    /// Specialized Loadable Data Access for User Blocks
    /// </summary>
    public interface ICodeBlockDataAccess
    {
        
        /// <summary>
        /// Gets of sets the IecCheck flag
        /// </summary>
        bool IecCheck { get; set; }
        
        bool BlockLocalErrorHandling { get; set; }
        
        bool PotentialParameterPassingInRegister { get; set; }

        /// <summary>
        /// Compiler switches for the tools
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreXmlBlob CompilerSettings { get; set; }

    }

    /// <summary>
    /// Specialized Data Access for Compile Units
    /// </summary>
    public interface ICompileUnitDataAccess
    {
        
        /// <summary>
        /// Gets or sets the ProgrammingLanguage of the compile unit
        /// </summary>
        Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage ProgrammingLanguage { get; set; }

        /// <summary>
        /// Gets or sets the optional ProgrammingContext
        /// </summary>
        string ProgrammingContext { get; set; }

        /// <summary>
        /// Gets or sets the optional Mnemonic
        /// </summary>
        Siemens.Automation.DomainModel.Mnemonic Mnemonic { get; set; }
        
        /// <summary>
        /// Gets or sets the NetId
        /// </summary>
        int NetId { get; set; }

        /// <summary>
        /// Gets or sets the CompilerVersion
        /// </summary>
        string CompilerVersion { get; set; }
        
        /// <summary>
        /// Gets or sets the LanguageVersion
        /// </summary>
        string LanguageVersion { get; set; }

        /// <summary>
        /// Gets or sets the Version of the Data
        /// </summary>
        System.Version DataVersion { get; set; }
        
        /// <summary>
        /// Gets or sets the Xml Data
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreXmlBlob Data { get; set; }
        
        /// <summary>
        /// Gets or sets the Version of the additional Data
        /// </summary>
        System.Version AdditionalDataVersion { get; set; }
        
        /// <summary>
        /// Gets or sets the additional Xml Data
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreXmlBlob AdditionalData { get; set; }
        
        /// <summary>
        /// Gets/Sets the DebugInformation Version
        /// </summary>
        System.Version DebugInformationDataVersion { get; set; }
        
        /// <summary>
        /// Gets/Sets the BlockDebugInformationData
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreXmlBlob DebugInformationData { get; set; }
    }

    /// <summary>
    /// Special data access for loadable code ILoadableCodeBlockDataAccess
    /// </summary>
    public interface ILoadableBinaryAccess
    {
        
        /// <summary>
        /// Does a loadable binary exist
        /// </summary>
        bool HasBinary { get; }
        
        /// <summary>
        /// The compile time of the loadable block
        /// </summary>
        System.DateTime CompileTime { get; set; }
        
        /// <summary>
        /// The download time of the loadable block
        /// </summary>
        System.DateTime DownloadTime { get; set; }
        
        /// <summary>
        /// Required library version
        /// </summary>
        int LibraryConformance { get; set; }
    }

    /// <summary>
    /// Specialized Loadable Data Access for User Blocks
    /// </summary>
    public interface ILoadableCodeBlockDataAccess
    {
        
        /// <summary>
        /// Gets or sets the LocalClassicDataLength (in bytes)
        /// </summary>
        int LocalClassicDataLength { get; set; }
        
        /// <summary>
        /// Gets or sets the debug information version
        /// </summary>
        System.Version BlockDebugInformationVersion { get; set; }
        
        /// <summary>
        /// Gets or sets the block debug information
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreXmlBlob BlockDebugInformation { get; set; }
        
        /// <summary>
        /// Gets or sets the version of compiler setting information
        /// </summary>
        System.Version CompilerSettingsVersion { get; set; }
        
        /// <summary>
        /// Gets or sets the compiler setting information
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreXmlBlob CompilerSettings { get; set; }

    }

    /// <summary>
    /// Specialized Loadable Data Access for User Blocks
    /// </summary>
    public interface ILoadablePlusCodeBlockDataAccess
    {
        
        /// <summary>
        /// Gets the DBA penalty bytes, the block needs at runtime
        /// This property determines the number of bytes required for buffering opened DBs
        /// in the caller's code block.
        /// </summary>
        long PenaltyBytes { get; set; }

        /// <summary>
        /// Gets the UnencryptedCodeBinaryLength (in bytes)
        /// Gives the length of the descrypted code binary in byte
        /// </summary>
        ulong UnencryptedCodeBinaryLength { get; set; }
        
        /// <summary>
        /// Gets the LocalNenaDataLength (in bytes)
        /// </summary>
        int LocalNenaDataLength { get; set; }
        
        /// <summary>
        /// A memory blob for the key signature of the object
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob OwnSignatureData { get; set; }
        
        /// <summary>
        /// Line sac of potentially evtalinble DBs
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob OpenImmediateData { get; set; }
        
        /// <summary>
        /// Line sac of potentially accessible blocks
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob CalleeListData { get; set; }
        
        /// <summary>
        /// Message authentication code
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob BindingMac { get; set; }
        
        /// <summary>
        /// Encryption tag
        /// </summary>
        byte[] EncryptionTag { get; set; }
        
        /// <summary>
        /// CRC32 checksum of block code
        /// </summary>
        uint CodeCrc { get; set; }
        
        /// <summary>
        /// CRC32 checksum of block infoEvaluation data
        /// </summary>
        uint OptiInfoCrc { get; set; }
        
        /// <summary>
        /// CRC32 checksum of ClosedImmediate data
        /// </summary>
        uint ClosedImmediateCrc { get; set; }
    }

    /// <summary>
    /// Specialized Loadable Data Access for OB-Blocks
    /// 
    /// @deprecated Duplicated layer for data access. Please use appropriate existing interface
    /// </summary>
    [Obsolete("Duplicated layer for data access. Please use appropriate existing interface")]
    public interface IOBInfoDataAccess
    {
        
        /// <summary>
        /// The program information packed and rounded to a Byte
        /// </summary>
        uint PIP { get; set; }
        
        /// <summary>
        /// An identifier, which OB interface is used
        /// </summary>
        string OBInterfaceType { get; set; }
    }
}
