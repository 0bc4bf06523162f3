/*
 * Declares one method that returns protection for a coded tree, given that tree and a progress
 * feedback object.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    internal interface IFailsafeMakeTaskFactoryDto
    {
        ICodedTreeProtection GetCodedTreeProtection(ICodedTree codedTree, IProgressFeedback progressFeedback);
    }
}
