/*
 * Carries the structure roots hit by one structure type change and the single reason that applies
 * to all of them.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.Lang.IPI.DOLExternal
{
    /// <summary>
    /// The structure roots whose structure type changed, and why.
    /// </summary>
    public class PlcStructureTypeChangedEventArgs : EventArgs
    {
        public PlcStructureTypeChangedEventArgs(IEnumerable<IStructureRoot> structureRoots, PlcStructureTypeChangeReason reason)
        {
            // Kept as passed, with no null check or copy, so a null argument gives a null
            // StructureRoots.
            StructureRoots = structureRoots;
            Reason = reason;
        }

        public IEnumerable<IStructureRoot> StructureRoots { get; }

        public PlcStructureTypeChangeReason Reason { get; }
    }
}
