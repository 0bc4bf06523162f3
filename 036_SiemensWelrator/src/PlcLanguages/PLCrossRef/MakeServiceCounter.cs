/*
 * Counts blocks by block class in a mutable value type: CountBlock increments one counter per
 * block and GetNumberOfBlocks sums them. Because this is a struct, a copy passed by value or read
 * from a property counts separately from the original. Callers must therefore increment the same
 * variable they later read.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    public struct MakeServiceCounter
    {
        public int OBs { get; set; }
        public int FBs { get; set; }
        public int FCs { get; set; }
        public int DBs { get; set; }
        public int SFBs { get; set; }
        public int SFCs { get; set; }
        public int SDBs { get; set; }
        public int UDTs { get; set; }
        public int Classes { get; set; }

        public int GetNumberOfBlocks()
        {
            // Sum of all nine counters; for example, 2 FBs, 1 OB and 3 DBs give 6.
            return OBs + FBs + FCs + DBs + SFBs + SFCs + SDBs + UDTs + Classes;
        }

        public void ResetValues()
        {
            OBs = FBs = FCs = DBs = SFBs = SFCs = SDBs = UDTs = 0;
        }

        public void CountBlock(ICoreObject block)
        {
            // Resolves the block class from the object itself, then applies the same rules as the
            // overload below.
            CountBlock(block.GetBlockType(), block);
        }

        public void CountBlock(BlockClass bt, ICoreObject block)
        {
            switch (bt)
            {
                case BlockClass.FB:
                    FBs++;
                    return;
                case BlockClass.FC:
                    FCs++;
                    return;
                case BlockClass.OB:
                    OBs++;
                    return;
                case BlockClass.SFB:
                    SFBs++;
                    return;
                case BlockClass.SFC:
                    SFCs++;
                    return;
                case BlockClass.SDB:
                    SDBs++;
                    return;
                case BlockClass.UDT:
                    UDTs++;
                    return;
                case BlockClass.DB:
                    // A DB is counted only when its "Unlinked" expando flag is false, which is
                    // also the default when the flag is absent; unlinked DBs are skipped.
                    if (!block.GetIECPLExpandoData<bool>("Unlinked", false))
                    {
                        DBs++;
                    }
                    return;
                // Block classes not listed above are ignored, and no case increments Classes.
                default:
                    return;
            }
        }
    }
}
