/*
 * Holds a target member and the copied data assigned to it; IsValid is fixed at construction and
 * is true only when both are non-null, which RecursivePropertyTransfer requires before descending
 * into the pair.
 */
namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste.PasteHelperImpl
{
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    internal sealed class MatchingPair : IMatchingPair
    {
        public IMember Member { get; }

        public MemberData MemberData { get; }

        public bool IsValid { get; }

        internal MatchingPair(IMember member, MemberData memberData)
        {
            Member = member;
            MemberData = memberData;
            IsValid = member != null && memberData != null;
        }
    }
}
