using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public
{
    namespace BlockInterface
    {
        [PublicUse]
        public enum Accessibility : byte
        {
            Public,
            Internal,
            Protected,
            Private,
            // Members the callers name that this copy lacked.
            Accessible = 4,
            AspOnly = 5,
            Default = 6,
            // The most restricted visibility: a member takes the most restricted one along its parents, the larger value,
            // up to Invisible, and the completion orders them accessible by all, local only, semi visible, invisible.
            Invisible = 17,
            NOT_SPECIFIED = 8,
            NOT_SUPPORTED = 9,
            READ_ONLY = 10,
            READ_WRITE = 11,
            Unknown = 12,
            Visible = 13,
            WRITE_ONLY = 14,
            LocalOnly = 15,
            SemiVisible = 16,
        }

        [PublicUse]
        public enum TypeDataKind : byte
        {
            Invalid,
            Section,
            Elementary,
            Struct,
            DataType,
            FBT,
            MultiFB,
            RootBlock,
            // Members the PLC languages name that this copy lacked (values follow the last one).
            AbstractMember = 8,
            Anonymous = 9,
            Any = 10,
            Array = 11,
            ArrayElem = 12,
            ArrayOfElementaryData = 13,
            ArrayOfUdt = 14,
            Backup = 15,
            Block = 16,
            BlockCall = 17,
            BlockLOCAL = 18,
            Block_UDT = 19,
            BulkType = 20,
            DARRAY = 21,
            DataBlock = 22,
            DataItemInsideUDT = 23,
            Declaration = 24,
            DerivedStruct = 25,
            Dt = 26,
            ElementaryDataType = 27,
            EnumDataBlock = 28,
            ExtendedStructureType = 29,
            External = 30,
            ExternalBlock = 31,
            ExternalFB = 32,
            ExternalInstanceData = 33,
            ExternalMember = 34,
            FB = 35,
            FBInterface = 36,
            FBRef = 37,
            Fb = 38,
            FbType = 39,
            FbVat = 40,
            Fbt = 41,
            FunctionBlock = 42,
            INSTANCE_DB = 43,
            INSTANCE_OF_FB = 44,
            INSTANCE_OF_SFB = 45,
            Instance = 46,
            InstanceDataBlock = 47,
            Method = 48,
            MulitInstance = 49,
            Multi = 50,
            MultiFBStructure = 51,
            MultiInstance = 52,
            NamedValue = 53,
            None = 54,
            NotExternal = 55,
            NotValid = 56,
            Organization = 57,
            Parameter = 58,
            ParameterInstance = 59,
            Parts = 60,
            Plain = 61,
            Regular = 62,
            Simple = 63,
            SimpleType = 64,
            SmartPointer = 65,
            Stateless = 66,
            String = 67,
            StructArray = 68,
            StructMember = 69,
            Structure = 70,
            StructureType = 71,
            Structured = 72,
            TFB = 73,
            Time = 74,
            Type = 75,
            // A UDT is a PLC data type (TypeClassUtilities gives DataType for the UDT type classes).
            UDT = DataType,
            Udt = DataType,
            // The first kind whose type the interface storage writes by name (UDTs and the kinds after them).
            UDT1 = DataType,
            Undefined = 78,
            Variant = 79,
            WString = 80,
            typedataDariableLengthType = 81,
            // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
            Normal = 82,
            BlockInterfaceData = 83,
            DefinitionTypeData = 84,
            System = 85,
            UserDataType = 86,
            FbDi = 87,
            EnumDecl = 88,
            StructDecl = 89,
            // Names the STL compiler's instructions give: an elementary type is a native one.
            Native = Elementary,
            Reference = 90,
            // The error store keeps errors of members inside an external type up to this kind (only compared):
            // the next free value.
            NamesOnly = 91,
            // The kinds the safety program (073) names: an IFU block and a reference to one (values after the highest).
            IFUBlock = 92,
            IFUBlockRef = 93,
            // The kinds 064's failsafe data member passes over as structural parents: an unknown type, an elementary one
            // and a bit array (values after the highest).
            Unknown = 94,
            BasicType = 95,
            BitArray = 96,
        }
    }
}
