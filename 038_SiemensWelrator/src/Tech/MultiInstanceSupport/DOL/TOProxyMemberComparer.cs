using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOLExternal;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{

    /// <summary>
    /// The comparer compares the TO proxies base on the sorting order of the declaration table in the application block.
    /// </summary>
    internal class TOProxyMemberComparer : BinarySearchExtensions.IInlineComparer<ICoreObject>
    {

        private readonly IMember m_Member;

        public TOProxyMemberComparer(ITOProxyDOL toProxy)
        {
            m_Member = toProxy.Block.CoreObject.GetMember(toProxy.Member.AccessPath);
        }

        public int Compare(ICoreObject other)
        {
            ITOProxy otherProxy = other.GetService<ITOProxy>();
            IMember member1 = otherProxy?.Member;

            // A proxy with no member must still give a fixed answer, so the search always treats
            // it as sorting after this one.
            if (member1 == null) // needed otherwise breaks the sort algo
            {
                // Returning 1 means the other proxy sorts after the one being inserted.
                return 1;
            }
            // Both members are resolved again through their own block, so the two compare
            // positions within the same kind of declaration tree.
            member1 = otherProxy.Block.CoreObject.GetMember(member1.AccessPath);
            return CompareDeclarationPosition(member1, m_Member);
        }

        private int Minimum(int i, int j)
        {
            if (i < j)
            {
                return i;
            }

            return j;
        }

        private int DeclPos(IMember member)
        {
            var siblings = member?.Parent?.Children;
            if (siblings != null)
            {
                for (int i = 0; i < siblings.Count; i++)
                {
                    IMember sibling = siblings[i];
                    if (sibling != null && sibling.Name == member.Name)
                    {
                        // Positions are 1-based, so 0 can stand for a member that was not found or
                        // has no parent. Siblings are matched by name.
                        return i + 1;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Walks up countUp levels. Sections and array elements are skipped as extra levels, so a
        /// level always means a named declaration. The index of an array element found on the way
        /// is passed out, and it is cleared again on each step.
        /// </summary>
        private IMember GetMemberParent(IMember member, int countUp, out MemberID arrayMemberId)
        {
            arrayMemberId = null;
            if (member != null)
            {
                // check if the current member is an array element, in this case the parent array is the parent
                if (member.MemberID.IsArrayElement)
                {
                    arrayMemberId = member.MemberID;

                    // the parent of the array element(s) is the array itself
                    member = member.Parent as IMember;
                }
            }

            for (int i = 0; i < countUp; i++)
            {
                member = member?.Parent as IMember;
                arrayMemberId = null;
                if (member != null)
                {
                    if (!member.IsSection
                        && !member.MemberID.IsArrayElement)
                    {
                        continue;
                    }

                    // check if the current member is an array element, in this case the parent array is the parent
                    if (member.MemberID.IsArrayElement)
                    {
                        arrayMemberId = member.MemberID;
                    }

                    // the parent of arrays or array elements is the array itself
                    member = member.Parent as IMember;
                }
            }

            return member;
        }

        private int CompareDeclarationPosition(IMember member1, IMember member2)
        {
            // The assumption is that the both members represents a technology object located under a certain block.
            int result = 0;

            // A null member sorts first.
            if (member1 == null)
            {
                return -1;
            }

            if (member2 == null)
            {
                return 1;
            }

            int previousMemberDeclPos1 = 0;
            int previousMemberDeclPos2 = 0;

            int member1Depth = member1.AccessPath.Depth;
            int member2Depth = member2.AccessPath.Depth;


            int iterationNumber = Minimum(member1Depth, member2Depth);

            // The loop walks from the top of the paths down to the shallower depth. At each level
            // the ancestors of both members are compared.
            for (int i = 0; i < iterationNumber; i++)
            {
                MemberID memberID1;
                MemberID memberID2;

                // Get the members of the initial members members. the actuall comparission is done until there is a deviation in between. i.e member1 and 2 have the same sibling but the next parent is not
                IMember memberContainer1 = GetMemberParent(member1, member1Depth - 1 - i, out memberID1);
                IMember memberContainer2 = GetMemberParent(member2, member2Depth - 1 - i, out memberID2);

                if (memberContainer1.MemberID == memberContainer2.MemberID)
                {
                    // Both members are in the same path. 
                    if (memberID1 != null && memberID2 != null && result == 0)
                    {
                        // If it the member is an arrray and if the memberID is bigger, move it down
                        result = memberID1.CompareTo(memberID2);
                    }
                }
                else
                {
                    previousMemberDeclPos1 = DeclPos(memberContainer1);
                    previousMemberDeclPos2 = DeclPos(memberContainer2);
                    // The first differing declaration position decides the order, and array
                    // indexes seen before it are ignored.
                    if (previousMemberDeclPos1 != previousMemberDeclPos2)
                    {
                        break;
                    }
                }

            }

            // the 2 members begin the same owndership path until their common ownder
            // we compared some attributes on the path until one elem is not the same, we start checking everywhere from behind to the start
            if (previousMemberDeclPos1 == previousMemberDeclPos2)
            {
                return result;
            }
            if (previousMemberDeclPos1 < previousMemberDeclPos2)
            {
                return -1;
            }

            return 1;
        }
    }
}
