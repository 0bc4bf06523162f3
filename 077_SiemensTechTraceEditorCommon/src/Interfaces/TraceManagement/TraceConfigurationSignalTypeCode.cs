namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>The data type of a trace configuration signal. The names of the PLC types stand for the plain type of the same width.</summary>
    public enum TraceConfigurationSignalTypeCode
    {
        Undefined,
        Bool,
        Byte,
        Char,
        Int16,
        Word,
        Int32,
        Dword,
        Int64,
        Lword,
        FLOAT,
        DOUBLE,
        Time,
        LTime,
        Time_of_Day,
        LTime_of_Day,
        NONE = Undefined,
        SInt = Char,
        Int = Int16,
        UInt = Word,
        DInt = Int32,
        UDInt = Dword,
        LInt = Int64,
        ULInt = Lword,
        ULINT = Lword,
        QWORD = Lword,
        Real = FLOAT,
        REAL = FLOAT,
        LReal = DOUBLE,
        LREAL = DOUBLE,
        Double = DOUBLE,
        @bool = Bool
    }
}
