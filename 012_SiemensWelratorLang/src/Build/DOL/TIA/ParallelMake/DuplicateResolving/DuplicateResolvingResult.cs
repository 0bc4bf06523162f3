/*
 * Carries the outcome of one resolving run: whether the make must stop, which blocks still share
 * an address, and which blocks need reinitialisation. The constructor rejects null lists, so
 * results built through it always hold lists, possibly empty; a default value of this struct still
 * has null lists.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DuplicateResolving
{
    internal struct DuplicateResolvingResult
    {
        public DuplicateResolvingResult(bool abortMake, IList<ICoreObject> unresolvedConflicts, IList<IIECPLObject> blocksWithReinitialisationRequired)
        {
            AbortMake = abortMake;
            UnresolvedConflicts = unresolvedConflicts ?? throw new ArgumentNullException(nameof(unresolvedConflicts));
            BlocksWithReinitialisationRequired = blocksWithReinitialisationRequired ?? throw new ArgumentNullException(nameof(blocksWithReinitialisationRequired));
        }

        /// <summary>
        /// True only when the user declined the reinitialisation dialog, in which case no numbers
        /// were changed.
        /// </summary>
        public bool AbortMake { get; }
        public IList<ICoreObject> UnresolvedConflicts { get; }
        public IList<IIECPLObject> BlocksWithReinitialisationRequired { get; }
    }
}
