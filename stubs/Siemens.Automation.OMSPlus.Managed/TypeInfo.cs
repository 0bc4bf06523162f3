// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class TypeInfo, as the PLC languages name it:
// the type information object of a block or structure in the device's object model.
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.OMSPlus.Managed
{
    public class TypeInfo : Object, ITypeInfo
    {
        public ulong ModificationTime { get; set; }

        readonly List<object> m_Members = new List<object>();
        bool m_MembersEnded;

        /// <summary>Sets the modification time (the callers store the structure's signature in it).</summary>
        public Error SetModificationTime(ulong modificationTime)
        {
            ModificationTime = modificationTime;
            return new Error();
        }

        /// <summary>The additional information flags, as last set.</summary>
        public Bitset16 AdditionalInfo { get; private set; }

        public Error SetAdditionalInfo(Bitset16 additionalInfo)
        {
            AdditionalInfo = additionalInfo;
            return new Error();
        }

        /// <summary>Places the type information below the object (a container that does not own it).</summary>
        public void SetPassiveParent(Object parent)
        {
            Parent = parent;
        }

        /// <summary>Adds a member in order; it fails once the members are ended.</summary>
        protected Error AddTypeInfoMember(object member)
        {
            if (member == null || m_MembersEnded)
            {
                return new Error { CodeNumber = 1, DebugInfo = member == null ? "No member to add." : "The members of the type information are ended." };
            }
            m_Members.Add(member);
            return new Error();
        }

        /// <summary>Ends the adding of members.</summary>
        public void AddMemberEnd()
        {
            m_MembersEnded = true;
        }

        public ulong ReserveDataModified { get; set; }

        public uint TComSize { get; set; }

        public TypeInfoStructureType StuctureType { get; set; }

        /// <summary>The area sizes with their reserve, as last set.</summary>
        public FunctionBlockPadding SizeWithReserve { get; private set; }

        /// <summary>The members of the type information of the type asked for; the stand-in reads no device's type information and holds none.</summary>
        public IEnumerable<T> GetMembers<T>()
        {
            return Enumerable.Empty<T>();
        }

        public Error SetSizeWithReserve(ref FunctionBlockPadding padding)
        {
            SizeWithReserve = padding;
            return new Error();
        }

        /// <summary>The classic, retain and volatile sizes last set with their reserve; fails where none were set.</summary>
        public Error GetTypeInfoLength(ref uint sizeClassic, ref uint sizeRetain, ref uint sizeVolatile)
        {
            if (SizeWithReserve == null)
            {
                return new Error { CodeNumber = 1, DebugInfo = "No sizes were set." };
            }
            sizeClassic = SizeWithReserve.SizeClassic;
            sizeRetain = SizeWithReserve.SizeRetain;
            sizeVolatile = SizeWithReserve.SizeVolatile;
            return new Error();
        }

        /// <summary>Writes the type information in the format; the stand-in knows none of the device's formats and fails.</summary>
        public Error SaveToStream(System.IO.Stream stream, StorageFormat format, StorageWriteFlags flags, OMSVersion version)
        {
            return new Error { CodeNumber = 1, DebugInfo = "The device's storage format cannot be written here." };
        }
    }
}
