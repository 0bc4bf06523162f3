/*
 * Runs semantic checks at program, runtime group and block level, each returning feedback entries.
 * It also runs post-compile checks, either over a program with its plain trees or with no
 * arguments at all.
 */
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck
{
    internal interface ISemanticCheckService
    {
        IEnumerable<IFeedbackEntry> Check(IFProgram fProgram, ITreeEnumeration treeEnumeration);
        IEnumerable<IFeedbackEntry> Check(IFRuntimegroup rtg, IPlainTree rtgPlainTree);
        IEnumerable<IFeedbackEntry> Check(IFBlock block, IPlainTree rtgPlainTree);
        IEnumerable<IFeedbackEntry> CheckPostCompile(IFProgram program, IEnumerable<IPlainTree> rtgTrees);
        IEnumerable<IFeedbackEntry> CheckPostCompile();
    }
}
