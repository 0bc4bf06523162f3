/*
 * Internal side of a member container: it adds the owning declaration, the private view, the
 * underlying line container, private type data and parents, and the structural edits of inserting,
 * swapping and deleting members.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Common;

namespace Siemens.Welrator.Lang.BlockInterface
{
    internal interface IMemberContainerPrivate : IMemberContainer
    {
        IDeclaration Declaration
        {
            get;
        }

        IMemberViewPrivate MemberViewPrivate
        {
            get;
        }

        ILineContainer GetLineContainer();

        ITypeDataPrivate TypeDataPrivate
        {
            get;
        }

        IMemberContainerPrivate ParentPrivate
        {
            get;
        }

        IMemberContainerPrivate RealParent
        {
            get;
        }

        IMemberList RealChildren
        {
            get;
        }

        Member InsertMember(int index, CreationParameters cps, Action<IMember, int> onInserted);

        /// <summary>
        /// Swap and delete report their outcome as bool, so callers must check the result.
        /// </summary>
        bool SwapMember(IMember firstMember, IMember secondMember);

        bool DeleteMember(Member memberToDelete);
    }
}
