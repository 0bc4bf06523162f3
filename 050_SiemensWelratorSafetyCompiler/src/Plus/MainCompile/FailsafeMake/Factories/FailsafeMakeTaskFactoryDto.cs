/*
 * Holds a coded-protection service and lazily creates a single coded tree protection from it. The
 * first call fixes the result.
 */
using System.Runtime.CompilerServices;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    internal class FailsafeMakeTaskFactoryDto : IFailsafeMakeTaskFactoryDto
    {
        private readonly IFailsafeCodedProtection m_CodedProtection;
        /// <summary>
        /// Null until the first GetCodedTreeProtection call, then reused.
        /// </summary>
        private ICodedTreeProtection m_CodedTreeProtection;

        public FailsafeMakeTaskFactoryDto(IFailsafeCodedProtection codedProtection)
        {
            m_CodedProtection = codedProtection;
        }

        /// <summary>
        /// Only the first call's codedTree and progressFeedback reach CreateCodedTreeProtection.
        /// Later calls return the cached object and ignore their arguments, even a different tree.
        /// </summary>
        public ICodedTreeProtection GetCodedTreeProtection(ICodedTree codedTree, IProgressFeedback progressFeedback)
        {
            m_CodedTreeProtection
                = m_CodedTreeProtection
                ?? m_CodedProtection.CreateCodedTreeProtection(codedTree, progressFeedback);
            return m_CodedTreeProtection;
        }
    }
}
