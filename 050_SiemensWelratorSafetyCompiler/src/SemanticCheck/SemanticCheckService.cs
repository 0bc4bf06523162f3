/*
 * Runs semantic checking for a whole program, a single runtime group or a single block by filling
 * a SemanticContext and passing it to checkers from the injected factory. Each entry point first
 * builds a semantic analyzer over the relevant plain trees. If the analyzer reports any messages,
 * those are returned and no checker runs. The program check then runs three stages on one shared
 * context: the program checker, the runtime-group checker once per plain tree, and the post
 * checker. Their entries are merged into one set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
    internal sealed class SemanticCheckService : ISemanticCheckService
    {
        private readonly ISemanticCheckerFactory m_SemanticCheckerFactory;

        /// <summary>
        /// Throws ArgumentNullException when no factory is given, because every check method
        /// creates its checkers and analyzers through it.
        /// </summary>
        internal SemanticCheckService(ISemanticCheckerFactory semanticCheckerFactory)
        {
            if (semanticCheckerFactory == null)
            {
                throw new ArgumentNullException("semanticCheckerFactory");
            }

            m_SemanticCheckerFactory = semanticCheckerFactory;
        }

        public IEnumerable<IFeedbackEntry> Check(IFProgram fProgram, ITreeEnumeration treeEnumeration)
        {
            var checker = m_SemanticCheckerFactory.CreateProgramChecker(fProgram.FCpu);

            // A HashSet, so an entry reported by several stages or several trees is kept once, as
            // far as the entry type's equality treats them as equal. The result's order is not the
            // order in which checks ran.
            var result = new HashSet<IFeedbackEntry>();
            var semanticContext = new SemanticContext
            {
                CurrentCpu = fProgram.FCpu,
                PlainTrees = treeEnumeration,
                Analyzer = m_SemanticCheckerFactory.CreateSemanticAnalyzer(fProgram.FCpu, treeEnumeration)
            };
            
            // Any analyzer message stops the program check here, and the caller receives the
            // analyzer's own list.
            if (semanticContext.Analyzer.AnalyserMessages.Count > 0)
            {
                return semanticContext.Analyzer.AnalyserMessages;
            }

            ExecuteSemanticChecker(result, semanticContext, checker);

            var rtgChecker = m_SemanticCheckerFactory.CreateRtgChecker(fProgram.FCpu);
            // The same rtgChecker instance is reused for every tree. Only CurrentPlainTree changes
            // in the shared context between runs.
            foreach (var plainTree in treeEnumeration)
            {
                semanticContext.CurrentPlainTree = plainTree;
                ExecuteSemanticChecker(result, semanticContext, rtgChecker);
            }

            var postChecker = m_SemanticCheckerFactory.CreatePostChecker(fProgram.FCpu);
            // Clears the per-tree, per-network and per-node fields so the post checker sees the
            // CPU, the trees and the analyzer, not what the last runtime-group pass left set.
            semanticContext.CurrentFBlock = null;
            semanticContext.CurrentNetwork = null;
            semanticContext.CurrentNode = null;
            semanticContext.CurrentPlainTree = null;
            ExecuteSemanticChecker(result, semanticContext, postChecker);

            return result;
        }

        public IEnumerable<IFeedbackEntry> Check(IFRuntimegroup rtg, IPlainTree rtgPlainTree)
        {
            var context = BuildSemanticContext(rtg.FCpu, rtgPlainTree);

            if (context.Analyzer.AnalyserMessages.Count > 0)
            {
                return context.Analyzer.AnalyserMessages;
            }

            var checker = m_SemanticCheckerFactory.CreateRtgChecker(rtg.FCpu);
            return checker.Check(context);
        }

        public IEnumerable<IFeedbackEntry> Check(IFBlock block, IPlainTree rtgPlainTree)
        {
            var context = BuildSemanticContext(block.FCpu, rtgPlainTree, block);

            if (context.Analyzer.AnalyserMessages.Count > 0)
            {
                return context.Analyzer.AnalyserMessages;
            }

            var checker = m_SemanticCheckerFactory.CreateBlockChecker(block.FCpu);
            return checker.Check(context);
        }

        /// <summary>
        /// Builds a context for one tree. The analyzer is created over a one-element list holding
        /// that tree, and block stays null for the runtime-group check.
        /// </summary>
        private ISemanticContext BuildSemanticContext(IFCpu fCpu, IPlainTree rtgPlainTree, IFBlock block = null)
        {
            var context = new SemanticContext
            {
                CurrentCpu = fCpu,
                CurrentPlainTree = rtgPlainTree,
                CurrentFBlock = block
            };
            context.Analyzer = m_SemanticCheckerFactory.CreateSemanticAnalyzer(context.CurrentCpu, new List<IPlainTree>{rtgPlainTree});
            return context;
        }

        /// <summary>
        /// Only runs the analyzer over the given trees and returns its messages, or an empty list
        /// when there are none. No checker is created here.
        /// </summary>
        public IEnumerable<IFeedbackEntry> CheckPostCompile(IFProgram program, IEnumerable<IPlainTree> rtgTrees)
        {
            var context = new SemanticContext
            {
                CurrentCpu = program.FCpu
            };
            context.Analyzer = m_SemanticCheckerFactory.CreateSemanticAnalyzer(context.CurrentCpu, rtgTrees);

            if (context.Analyzer.AnalyserMessages.Count > 0)
            {
                return context.Analyzer.AnalyserMessages;
            }
            return new List<IFeedbackEntry>();
        }

        public IEnumerable<IFeedbackEntry> CheckPostCompile()
        {
            return Enumerable.Empty<IFeedbackEntry>();
        }

        private void ExecuteSemanticChecker(HashSet<IFeedbackEntry> hashSet, ISemanticContext semanticContext, ISemanticChecker semanticChecker)
        {
            // Copies each run's entries into the set at once. This matters when a checker reuses
            // its result list between calls, as BaseChecker does, because the rtgChecker's next
            // run would otherwise clear them.
            semanticChecker.Check(semanticContext).ForEach(t => hashSet.Add(t));
        }
    }
}
