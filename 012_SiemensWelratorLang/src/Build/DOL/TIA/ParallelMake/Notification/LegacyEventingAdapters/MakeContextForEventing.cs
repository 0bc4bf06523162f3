/*
 * Presents parallel-make data through the legacy IMakeContext and IMakeSelection interfaces.
 * MakeContextForEventing holds the PLC info, the logger and a SelectionForEventing built from the
 * parallel selection. Members it cannot answer throw NotSupportedException. SelectionForEventing
 * turns the parallel ParallelMakeScope into the legacy MakeScope lazily, on the first read of
 * Scope, using the selection's units to tell a default-unit build from a unit or whole-PLC build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeScope;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Notification.LegacyEventingAdapters
{
    using MakeScope = Siemens.Welrator.Lang.Build.DOLExternal.MakeScope;

    /// <summary>
    /// Every argument is required; only PLC, Log and Selection return values, and the rest throw.
    /// </summary>
    internal class MakeContextForEventing : Siemens.Welrator.Lang.Build.DOLExternal.IMakeContext
    {
        public MakeContextForEventing(VELVOTROInfo plcInfo, IMakeLogging logger, IParallelMakeSelection selection)
        {
            PLC = plcInfo ?? throw new ArgumentNullException(nameof(plcInfo));
            Log = logger ?? throw new ArgumentNullException(nameof(logger));
            // Checked separately because the selection is wrapped rather than stored, and the
            // wrapper needs the PLC info as well.
            if (selection == null) throw new ArgumentNullException(nameof(selection));
            Selection = new SelectionForEventing(selection, plcInfo);
        }

        public VELVOTROInfo PLC { get; }


        public IMakeSelection Selection { get; private set; }


        public IMakeLogging Log { get; }


        public string Description
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        public IActionContext RootContext
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        public IActionContext Parent
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        public IActionContext Previous
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        public void AddService<T>(T service) where T : class
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }


        public void AddService(IDisposable service)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }


        public T GetService<T>() where T : class
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }


        public IIECPLObject CurrentMakeItem
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        public bool IsConsistentCompile
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        public IecplCompilePhase CompilePhase
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        public DateTime StartTimeOfCompile
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        public bool IsSecondMakeLoop
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        public IWorkingContext WorkingContext
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }
    }

    /// <summary>
    /// Legacy selection view over an IParallelMakeSelection; only PLC, Scope and MakeMode return
    /// values.
    /// </summary>
    internal class SelectionForEventing : IMakeSelection
    {
        private readonly IParallelMakeSelection m_Selection;

        /// <summary>
        /// Cached legacy scope; the value default(MakeScope) is treated as "not computed yet" by
        /// the Scope getter.
        /// </summary>
        private MakeScope m_Scope;


        public SelectionForEventing(IParallelMakeSelection selection, VELVOTROInfo plc)
        {
            m_Selection = selection ?? throw new ArgumentNullException(nameof(selection));
            PLC = plc ?? throw new ArgumentNullException(nameof(plc));
        }

        /// <summary>
        /// Maps the parallel scope to the legacy one. For Units, the result depends on whether any
        /// selected unit's containing unit is the default unit: one selected unit that is the
        /// default unit gives DefaultUnit, more than one selected unit including it gives Plc, and
        /// no default unit gives Units.
        /// </summary>
        private void SetScopeAndSelection(IParallelMakeSelection selection, VELVOTROInfo plc)
        {
            switch (selection.Scope)
            {
                case ParallelMakeScope.Blocks:
                    Scope = MakeScope.Blocks;
                    break;

                case ParallelMakeScope.Units:
                    if (selection.UnitsInSelection.Any(unit => plc.UnitManager.GetContainingUnit(unit).IsDefaultUnit))
                    {
                        // For example, selecting the default unit plus one other unit gives a
                        // count of 2, so the legacy scope widens to Plc.
                        Scope = (selection.UnitsInSelection.Count > 1) ? MakeScope.Plc : MakeScope.DefaultUnit;
                    }
                    else
                    {
                        Scope = MakeScope.Units;
                    }
                    break;

                case ParallelMakeScope.Plc:
                    Scope = MakeScope.Plc;
                    break;
                // An Undef scope comes from an empty selection, so reading Scope on such a
                // selection throws.
                case ParallelMakeScope.Undef:
                default:
                    throw new ArgumentException("Scope should be defined");
            }
        }


        public VELVOTROInfo PLC { get; }


        public MakeScope Scope
        {
            get
            {
                // A mapped result equal to default(MakeScope) stays indistinguishable from "unset"
                // and is recomputed on every read.
                if (m_Scope == default(MakeScope))
                {
                    SetScopeAndSelection(m_Selection, PLC);
                }
                return m_Scope;
            }
            private set { m_Scope = value; }
        }


        public MakeMode MakeMode { get; }


        public bool UpdateDependencies
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        public bool Rebuild
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        public bool IsConsistentCompile
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        public MakeReason Reason
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        public bool ResetExtensionMemory
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        public bool IgnoreSafetyBlocks
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        public bool DeepCheckAll
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        /// <summary>
        /// Membership queries and enumeration are not offered to legacy consumers and throw like
        /// the other unsupported members.
        /// </summary>
        public bool InSelection(ICoreObject block)
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }

        public IEnumerable<IIECPLObject> EnumerateSelection()
        {
            throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development");
        }


        public IList<ICoreObject> SelectedObjects
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }


        public IList<ICoreObject> OriginalSelection
        {
            get { throw new NotSupportedException("ParallelCompile: This exception is intended, please contact development"); }
        }
    }
}
