/*
 * Maps element IDs recorded under a copied array's path onto the matching elements of the target
 * array member. TryCreate yields a lookup only when the copied data has a path and the target is
 * an array seen through an IMemberDataView that is neither a plain struct nor an external type;
 * otherwise it returns null. Lookup then replaces the copied path prefix with the target member's
 * ID and asks the view to find the result.
 */
namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste.PasteHelperImpl
{
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    internal sealed class ArrayMemberLookup : IArrayMemberLookup
    {
        private readonly string m_NewPath;

        private readonly int m_OriginalPathLen;

        private readonly IMemberView m_View;

        internal static IArrayMemberLookup TryCreate(IMember member, MemberData memberData)
        {
            string originalPath = memberData?.Path;
            if (originalPath == null)
            {
                return null;
            }

            int originalPathLen = originalPath.Length;
            if (originalPathLen < 0)
            {
                return null;
            }

            IMemberView memberView = member?.MemberView;
            if (!(memberView is IMemberDataView))
            {
                return null;
            }

            ITypeData typeData = member.TypeData;
            if (!typeData.IsArray || typeData.IsPlainStruct() || typeData.IsExternalType)
            {
                return null;
            }

            string newPath = member.MemberID.ToString();
            return new ArrayMemberLookup(memberView, originalPathLen, newPath);
        }

        private ArrayMemberLookup(IMemberView view, int originalPathLen, string newPath)
        {
            m_View = view;
            m_OriginalPathLen = originalPathLen;
            m_NewPath = newPath;
        }

        public IMember Lookup(string memberId)
        {
            if (memberId == null)
            {
                return null;
            }
            
            // Example: original path "Src" (length 3), target ID "Dst" and memberId "Src[2]" give
            // "Dst" + "[2]" = "Dst[2]".
            string newMemberId = m_NewPath + memberId.Substring(m_OriginalPathLen);
            return m_View.Find(new MemberID(newMemberId));
        }
    }
}
