namespace Siemens.Welrator.PlcLanguages.PLCrossRef.ProgramStructureView
{
    /// <summary>
    /// The kinds of cells of the program structure grid; each kind names the icon (in the program structure resources) the
    /// cell shows, e.g. FB for a function block, CCRec for a recursive conditional call, CompileDB for a data block that
    /// needs compiling.
    /// </summary>
    internal static class CellTypes
    {
        public const string BlockNotReferencedByOB = "BlockNotReferencedByOB";

        public const string BlockNotReferencedByOBTimeStampConflict = "BlockNotReferencedByOBTimeStampConflict";

        public const string CALLRec = "CALLRec";

        public const string CC = "CC";

        public const string CCRec = "CCRec";

        public const string CompileBlock = "CompileBlock";

        public const string CompileBlockNotReferencedByOB = "CompileBlockNotReferencedByOB";

        public const string CompileDB = "CompileDB";

        public const string CompileDBNotReferencedByOB = "CompileDBNotReferencedByOB";

        public const string CompileDuplicate = "CompileDuplicate";

        public const string CompileFBDB = "CompileFBDB";

        public const string CompileMultiInstanceDB = "CompileMultiInstanceDB";

        public const string CompileOther = "CompileOther";

        public const string CompileUDTAndInterfaceConflict = "CompileUDTAndInterfaceConflict";

        public const string CompileUDTBlock = "CompileUDTBlock";

        public const string CompileUDTNotReferencedByOB = "CompileUDTNotReferencedByOB";

        public const string CompileUDTandTimestampConflict = "CompileUDTandTimestampConflict";

        public const string ConflictAndCompile = "ConflictAndCompile";

        public const string DB = "DB";

        public const string DBNotReferencedByOB = "DBNotReferencedByOB";

        public const string Duplicate = "Duplicate";

        public const string FB = "FB";

        public const string FC = "FC";

        public const string IndirectDBAccess = "IndirectDBAccess";

        public const string InstanceDB = "InstanceDB";

        public const string InstanceDBConflict = "InstanceDBConflict";

        public const string Interface = "Interface";

        public const string InterfaceConflict = "InterfaceConflict";

        public const string InterfaceRec = "InterfaceRec";

        public const string MultiInstanceDB = "MultiInstanceDB";

        public const string TRef = "TRef";

        public const string TimestampConflict = "TimestampConflict";

        public const string TimestampInstanceDBConflict = "TimestampInstanceDBConflict";

        public const string TimestampMultiInstanceDBConflict = "TimestampMultiInstanceDBConflict";

        public const string UC = "UC";

        public const string UCRec = "UCRec";
    }
}
