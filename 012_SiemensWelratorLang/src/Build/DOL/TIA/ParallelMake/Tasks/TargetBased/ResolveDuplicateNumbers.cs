/*
 * Resolves duplicate numbers in two steps: Init creates a resolver from the factory for the target
 * and logger, runs detection and resolution, and keeps the conflicts it could not resolve; Execute
 * then reports those kept conflicts through the same resolver, so Init has to run before Execute.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DuplicateResolving;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased
{
    internal class ResolveDuplicateNumbers : ITargetBasedMakePreparationTask
    {
        private IDuplicateResolver m_Resolver;
        private IList<ICoreObject> m_UnresolvedConflicts;

        private readonly Func<ISplSwTarget, IParallelMakeLogger, IDuplicateResolver> m_CreateDuplicateResolver;

        public int Priority => 2;

        public ResolveDuplicateNumbers(
            Func<ISplSwTarget, IParallelMakeLogger, IDuplicateResolver> createDuplicateResolver)
        {
            m_CreateDuplicateResolver = createDuplicateResolver;
        }

        public MakeTaskResult Init(IMakeContext context)
        {
            // Resolution runs only for scopes at or above Plc; for smaller scopes no resolver is
            // created and Execute later reports nothing.
            if (context.Selection.Scope >= MakeScope.ParallelMakeScope.Plc)
            {
                m_Resolver = m_CreateDuplicateResolver.Invoke(context.Target, context.Logger);
                var duplicateResolvingResult = m_Resolver.DeterminateAndResolveDuplicates();
                m_UnresolvedConflicts = duplicateResolvingResult.UnresolvedConflicts;

                // Success is the negation of AbortMake, so a resolution that asks to abort also
                // counts as failed.
                return new MakeTaskResult
                {
                    Success = !duplicateResolvingResult.AbortMake,
                    AbortMake = duplicateResolvingResult.AbortMake
                };
            }

            return new MakeTaskResult { Success = true, AbortMake = false };
        }

        public MakeTaskResult Execute(IBlockContainer blockContainer, IMakeContext context)
        {
            m_Resolver?.ReportUnresolvedConflicts(m_UnresolvedConflicts);

            return new MakeTaskResult { Success = true, AbortMake = false };
        }
    }
}
