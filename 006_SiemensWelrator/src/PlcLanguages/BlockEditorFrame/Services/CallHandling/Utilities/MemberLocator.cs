/*
 * Resolves an instance name to a member of one block's interface. The text is parsed with the
 * auto-completion input parser and walked by an interface navigator built for the stored
 * controller target and block. The result is Valid only when the symbolic part parses, navigation
 * ends in Local scope and a match exists; every other outcome is Invalid. The private LookupResult
 * type carries the outcome: Invalid has MemberID.Empty and no member, and Valid is marked
 * Dereferenced with the member and its ID.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion;
using IBusinessLogicBlock = Siemens.Welrator.PlcLanguages.BlockLogic.IBlock;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling.Utilities
{
    internal class MemberLocator
    {
        private readonly ICoreObject m_ControllerTarget;
        private readonly IBusinessLogicBlock m_Block;

        public MemberLocator(ICoreObject controllerTarget, IBusinessLogicBlock block)
        {
            m_ControllerTarget = controllerTarget;
            m_Block = block;
        }

        public IAccessLookupResult FindMember(string instanceName)
        {
            // A new navigator is created for each call, so no match state carries over from one
            // lookup to the next.
            var navigator = new AutoCompletionInterfaceNavigator(m_ControllerTarget, m_Block);
            var input = AutoCompletionInput.Parse(instanceName);

            if (!input.Symbolic.IsValid)
                return LookupResult.Invalid();
            var scope = navigator.Navigate(input.Scope, input.Symbolic);

            // Any scope other than Local counts as not found, even when the navigator produced a
            // match.
            if (scope != NavigatorScope.Local)
                return LookupResult.Invalid();
            if (navigator.Match == null)
                return LookupResult.Invalid();

            return LookupResult.Valid(navigator.Match.Member);
        }

        private class LookupResult : IAccessLookupResult
        {
            private readonly AccessLookupResult m_Result;
            private readonly MemberID m_MemberID;
            private readonly IMember m_Member;

            public AccessLookupResult Result
            {
                get
                {
                    return m_Result;
                }
            }

            public MemberID MemberID
            {
                get
                {
                    return m_MemberID;
                }
            }

            public IMember Member
            {
                get
                {
                    return m_Member;
                }
            }
            /// <summary>
            /// Private, so instances come only from the Invalid and Valid factories.
            /// </summary>
            private LookupResult(AccessLookupResult result, MemberID memberID, IMember member)
            {
                m_Result = result;
                m_MemberID = memberID;
                m_Member = member;
            }

            public static IAccessLookupResult Invalid()
            {
                return new LookupResult(AccessLookupResult.Invalid, MemberID.Empty, null);
            }

            /// <summary>
            /// The member is dereferenced to read its ID, so it must not be null.
            /// </summary>
            public static IAccessLookupResult Valid(IMember member)
            {
                return new LookupResult(AccessLookupResult.Dereferenced, member.MemberID, member);
            }
        }
    }
}
