/*
 * Declares the duplicate step of the parallel make: one call determines and resolves duplicates,
 * and another reports conflicts that stayed unresolved. Instances come from
 * IParallelMakeTaskServices.CreateDuplicateResolver, which gives each resolver an
 * IParallelMakeLogger when it is created.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel.Internal;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.MessageCreators;
using Siemens.Welrator.Lang.Build.DOLInternal.Resources.Model;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Mapper;
using Siemens.Welrator.Lang.Infrastructure.Diagnostic;
using Siemens.Welrator.Lang.Infrastructure.Diagnostic.Tia;
using Siemens.Welrator.Lang.Infrastructure.Interfacing.DotNet;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Symbols.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.TIA;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DuplicateResolving
{
    internal interface IDuplicateResolver
    {
        /// <summary>
        /// Takes no arguments, so everything it works on must already be known to the resolver; the
        /// whole outcome comes back as one DuplicateResolvingResult.
        /// </summary>
        DuplicateResolvingResult DeterminateAndResolveDuplicates();

        /// <summary>
        /// Receives the unresolved conflicts as core objects, not as block infos, so the caller
        /// gathers that list before calling.
        /// </summary>
        void ReportUnresolvedConflicts(IList<ICoreObject> unresolvedConflicts);
    }
}
