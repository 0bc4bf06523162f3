/*
 * Extends the CPU and feedback root held by the base context with the plain source trees.
 * AddedLibraryBlocksCheckTaskBase requires this context type and walks its trees, and a null tree
 * enumeration is rejected at construction.
 */
using System;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Context
{
    internal class FastCommissioningCheckContextWithSourceTree : FastCommissioningCheckContext, IFastCommissioningCheckContextWithSourceTree
    {
        public FastCommissioningCheckContextWithSourceTree(
            IFCpu fCpu, 
            IFeedbackEntry feedbackEntryRoot, 
            ITreeEnumeration plainTrees)
            : base(fCpu, feedbackEntryRoot)
        {
            PlainTrees = plainTrees ?? throw new ArgumentNullException(nameof(plainTrees));
        }

        public ITreeEnumeration PlainTrees { get; }
    }
}
