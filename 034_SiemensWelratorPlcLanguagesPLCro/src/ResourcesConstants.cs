/*
 * Holds the shared constants of the resources grid: binary size multipliers, resource-string keys,
 * column identifiers, fixed row positions and the row kinds. The top-level aliases only re-expose
 * the ColumnId strings and the size constants, so changing a column id in ColumnId changes both
 * spellings at once.
 */
namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    internal class ResourcesConstants
    {
        internal const int s_KilobyteSize = 1024;
        /// <summary>
        /// Each step multiplies by 1024, so a megabyte is 1,048,576 bytes and a gigabyte
        /// 1,073,741,824 bytes; the gigabyte still fits in an int, but one more step would not.
        /// </summary>
        internal const int s_MegabyteSize = s_KilobyteSize * s_KilobyteSize;
        internal const int s_GigabyteSize = s_KilobyteSize * s_MegabyteSize;

        //Grid layout path
        internal const string s_GridLayoutWork = "GridLayoutWork";
        internal const string s_GridLayoutCodeData = "GridLayoutCodeData";
        /// <summary>
        /// Key of the resource string that formats a byte count; GetByteRepresentingString passes
        /// it together with the value as the format argument.
        /// </summary>
        internal const string s_Bytes = "Bytes";

        // The grid objects name the sizes, the column ids and the value of a memory that was not
        // measured directly on this class.
        internal const int KilobyteToByte = s_KilobyteSize;
        internal const int MegabyteToByte = s_MegabyteSize;
        internal const int GigabyteToByte = s_GigabyteSize;
        /// <summary>
        /// Equals the -1 that InitMaxMemoryData first gives every maximum and keeps for any it
        /// cannot read.
        /// </summary>
        internal const long NotMeasured = -1;
        internal const string Objects = ColumnId.Objects;
        internal const string LoadMemory = ColumnId.LoadMemory;
        internal const string WorkMemory = ColumnId.WorkMemory;
        internal const string CodeWorkMemory = ColumnId.CodeWorkMemory;
        internal const string DataWorkMemory = ColumnId.DataWorkMemory;
        internal const string Retentive = ColumnId.Retentive;
        internal const string SMCWeight = ColumnId.SmcWeight;
        internal const string SMCExtWeight = ColumnId.SmcExtWeight;
        internal const string IO = ColumnId.IO;
        internal const string DI = ColumnId.DI;
        internal const string DO = ColumnId.DO;
        internal const string AI = ColumnId.AI;
        internal const string AO = ColumnId.AO;

        internal class ColumnId
        {
            internal const string Objects = "Objects";
            internal const string LoadMemory = "LoadMemory";
            internal const string WorkMemory = "WorkMemory";
            internal const string CodeWorkMemory = "CodeWorkMemory";
            internal const string DataWorkMemory = "DataWorkMemory";
            internal const string Retentive = "Retentive";
            internal const string SmcWeight = "SMCWeight";
            internal const string SmcExtWeight = "SMCExtWeight";
            /// <summary>
            /// Empty has no top-level alias, unlike the other column ids, but IsAttributeSupported
            /// still accepts it.
            /// </summary>
            internal const string Empty = "Empty";
            internal const string IO = "IO";
            internal const string DI = "DI";
            internal const string DO = "DO";
            internal const string AI = "AI";
            internal const string AO = "AO";
        }

        /// <summary>
        /// Fixed positions of the summary rows; these numbers are separate from the RowTypes
        /// members of the same names, e.g. PercentRow is 0 here but 13 in RowTypes.
        /// </summary>
        internal class RowIndex
        {
            internal const int PercentRow = 0;
            internal const int EmptyRow = 1;
            internal const int MaxRow = 2;
            internal const int UsedRow = 3;
            internal const int DetailsRow = 4;
        }

        internal enum RowTypes
        {
            Undef = 0,
            OB = 1,
            FB = 2,
            FC = 3,
            DB = 4,
            Tags = 5,
            DI = 6,
            DO = 7,
            AI = 8,
            AO = 9,
            /// <summary>
            /// From here on the values are implicit and continue from AO = 9, so MaxRow is 10 and
            /// SMC is 24; inserting a member shifts every value after it.
            /// </summary>
            MaxRow,
            UsedRow,
            DetailsRow,
            PercentRow,
            FullBarRow,
            OBRow,
            FBRow,
            FCRow,
            DBRow,
            TagsRow,
            BlockRow,
            UDT,
            UDTRow,
            SMCRow,
            SMC
        }
    }
}
