using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.F_Cover
{
    internal static class TypeInterfaceExtensions
    {
        /// <summary>
        /// The byte length of a UDT as its data are exchanged: the sum of its elementary members' sizes (members that
        /// hold others are skipped); a 1-bit member counts as a whole byte, as 067's cover generators count it.
        /// </summary>
        public static uint GetUdtByteLength(this ITypeInterface udtTypeInterface)
        {
            uint size = 0;
            foreach (var member in udtTypeInterface.AllMembers.Where(t => t.AreYouNotA(DataMemberContext.IdentifierItems)))
            {
                uint bitSize = member.TypeData.BitSize;
                size += (bitSize == 1 ? 8u : bitSize) / 8;
            }
            return size;
        }
    }
}
