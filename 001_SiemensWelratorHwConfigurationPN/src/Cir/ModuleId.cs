/*
 * Identifies a hardware module by IO system, station, slot and module ident number. When both ids
 * come from a PN SDB, it also matches on subslot and submodule ident number. GetHashCode uses only
 * the fields that Equals always compares, so equal ids hash alike and instances can serve as keys
 * in hash-based collections. The == and != operators route through Equals.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir
{
    /// <summary> This Class caches some informations about module.</summary>
    // module id class to distinguish the different instances of HW-Objects
    internal class ModuleId
    {
        public bool SourceIsPnSdb { get; }
        public int IoSystemNumber { get; }
        public int StationNumber { get; }
        public uint Slot { get; }
        public uint SubSlot { get; }
        public uint ModuleIdentNumber { get; }
        public uint SubmoduleIdentNumber { get; }
        public bool IsDpPaModule { get; }

        /// <summary>
        /// Leaves IsDpPaModule false; the flag is stored but plays no part in equality or hashing.
        /// </summary>
        public ModuleId(
            bool sourceIsPnSdb,
            int ioSystemNumber,
            int stationnumber,
            uint slot,
            uint subslot,
            uint moduleidentnumber,
            uint submoduleidentnumber)
        {
            SourceIsPnSdb = sourceIsPnSdb;
            IoSystemNumber = ioSystemNumber;
            Slot = slot;
            SubSlot = subslot;
            StationNumber = stationnumber;
            ModuleIdentNumber = moduleidentnumber;
            SubmoduleIdentNumber = submoduleidentnumber;
            IsDpPaModule = false;
        }

        public ModuleId(
            bool sourceIsPnSdb,
            int ioSystemNumber,
            int stationnumber,
            uint slot,
            uint subslot,
            uint moduleidentnumber,
            uint submoduleidentnumber,
            bool isDpPaModule)
        {
            SourceIsPnSdb = sourceIsPnSdb;
            IoSystemNumber = ioSystemNumber;
            Slot = slot;
            SubSlot = subslot;
            StationNumber = stationnumber;
            ModuleIdentNumber = moduleidentnumber;
            SubmoduleIdentNumber = submoduleidentnumber;
            IsDpPaModule = isDpPaModule;
        }

        public override int GetHashCode()
        {
            // Packs the fields into one int by shifting: IoSystemNumber 1, station 2, slot 3 and
            // ident 4 give 33554432 | 2097152 | 98304 | 4 = 35749892. Values wider than their bit
            // range overlap their neighbours, so distinct ids may share a hash, and Equals still
            // separates them.
            return IoSystemNumber << 25 | StationNumber << 20 | (int)Slot << 15 | (int)ModuleIdentNumber;
        }

        public override bool Equals(object otherId)
        {
            ModuleId id = otherId as ModuleId;
            // Casting to object makes this a plain reference null check instead of calling the
            // overloaded ==, which would call back into Equals.
            if ((object)id == null)
            {
                return false;
            }

            if ((id.IoSystemNumber == IoSystemNumber) && (id.StationNumber == StationNumber) && (id.Slot == Slot) && (id.ModuleIdentNumber == ModuleIdentNumber))
            {
                if (SourceIsPnSdb && id.SourceIsPnSdb)
                {
                    return (id.SubSlot == SubSlot) && (id.SubmoduleIdentNumber == SubmoduleIdentNumber);
                }

                return true;
            }

            return false;
        }

        public static bool operator ==(ModuleId idL, ModuleId idR)
        {
            if ((object)idL == null)
            {
                // Two nulls are equal; a null and a non-null id are not.
                return (object)idR == null;
            }

            return idL.Equals(idR);
        }

        public static bool operator !=(ModuleId idL, ModuleId idR)
        {
            return !(idL == idR);
        }
    }
}
