/*
 * A mutable parameter object: the caller sets its properties before passing it to a
 * calculation-input builder's Build, and the builder only reads them. Reading the channel member
 * while it is null throws a FailsafeException instead of returning null, so only builders for
 * builds that carry a channel should read it.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    /// <summary>
    /// Carries what a builder needs for one coded identification: the knowledge base input, the
    /// block evtalinble and the optional channel member.
    /// </summary>
    internal class CodedIdentificationBuild
    {
        private bool HasRelevantChannelValueMember
        {
            get
            {
                return m_RelevantChannelValueMember != null;
            }
        }

        public ICompileInterfaceMember RelevantChannelValueMember
        {
            get
            {
                // Assigning null makes the member count as absent again, so a later read throws.
                if (!HasRelevantChannelValueMember)
                {
                    throw new FailsafeException("This CodedIdentificationBuild has no RelevantChannelValueMember!");
                }
                return m_RelevantChannelValueMember;
            }
            set
            {
                m_RelevantChannelValueMember = value;
            }
        }

        public ICodedIdentificationInput KnowledgeBaseCodedIdentificationInput { get; set; }

        public IBlockEvtalinble BlockEvtalinble { get; set; }

        public bool IsQualifier { get; set; }

        private ICompileInterfaceMember m_RelevantChannelValueMember;
    }
}
