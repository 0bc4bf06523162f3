/*
 * Asks the unit manager to update unit fingerprints after an error-free compile with a selection
 * scope other than None. Execute builds the compile scope from the selection with the injected
 * factory. UnitsToUpdate then picks the units from that scope's identifier, and the result goes to
 * UpdateUnitsFingerprint. Execute always reports success, including when it skips the update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainObject.ProgUnit.BaseObjects;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeScope;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased
{
    internal class UpdateUnitFingerprintsTask : IGlobalNonModifyingMakeTask
    {
        /// <summary>
        /// Called once per Execute to turn the current selection into a compile scope.
        /// </summary>
        private readonly Func<IParallelMakeSelection, CompileScope> m_CreateCompileScope;
        private readonly ISplSwUnitManager m_UnitManager;

        /// <inheritdoc />
        public TaskPriority Priority { get; }

        public UpdateUnitFingerprintsTask(TaskPriority priority, Func<IParallelMakeSelection, CompileScope> createCompileScope, ISplSwUnitManager unitManager)
        {
            Priority = priority;
            m_CreateCompileScope = createCompileScope ?? throw new ArgumentNullException(nameof(createCompileScope));
            // Unlike the scope factory, the unit manager is not null-checked; a null manager makes
            // Execute skip the update.
            m_UnitManager = unitManager;
        }

        public MakeTaskResult Init(IMakeContext context)
        {
            return new MakeTaskResult { AbortMake = false, Success = true };
        }

        public MakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
        {
            // Fingerprints are not updated after a failed compile, but the task still reports
            // success.
            if (context.CompileHasErrors)
                return new MakeTaskResult { AbortMake = false, Success = true };

            if (context.Selection.Scope == ParallelMakeScope.None)
                return new MakeTaskResult { AbortMake = false, Success = true };

            CompileScope compileScope = m_CreateCompileScope(context.Selection);
            var changedUnits = UnitsToUpdate(compileScope);
            // For identifiers other than the three handled ones, UnitsToUpdate returns null, and
            // that null is passed to the manager as is.
            m_UnitManager?.UpdateUnitsFingerprint(changedUnits);

            return new MakeTaskResult { AbortMake = false, Success = true };
        }

        private IEnumerable<ISplSwUnit> UnitsToUpdate(CompileScope compileScope)
        {
            var identifier = compileScope.Identifier;
            switch (identifier)
            {
                case ScopeIdentifier.ScopeOfDependentProjectObjects:
                    {
                        // A set is used because a unit can be reached both as a selected unit and
                        // as a reference target of another unit.
                        var dependentObjects = new HashSet<ISplSwUnit>();
                        foreach (var unit in compileScope.Units.Select(x => ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnit>(x)))
                        {
                            dependentObjects.Add(unit);
                            // A default unit is added itself, but its references are not followed.
                            if (unit.IsDefaultUnit)
                                continue;

                            var targets = unit.ReferenceManager
                                .GetReferences(SwUnitReferenceTargetType.SwUnit, SplUnitReferenceFilterFlags.WithCount).ToList();
                            if (targets.Any())
                            {
                                // Each reference target is cast to
                                // ISplSimpleSwUnitReferenceTarget, so a reference of another type
                                // throws here.
                                dependentObjects.AddRange(targets.Select(x => ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnit>(((ISplSimpleSwUnitReferenceTarget)x).TargetObject)));
                            }

                            var attributeTargets = unit.ReferenceManager.GetReferences(
                                SwUnitReferenceTargetType.SplSwUnitAttributeHolder | SwUnitReferenceTargetType.Unknown,
                                SplUnitReferenceFilterFlags.WithCount);
                            // Attribute-holder or unknown references add no targets; instead the
                            // ISplSwUnit service of the unit's manager is added once.
                            if (attributeTargets.Any())
                            {
                                var iecPlObject = unit.Manager.GetService<ISplSwUnit>();
                                dependentObjects.Add(iecPlObject);
                            }
                        }

                        return dependentObjects;
                    }
                case ScopeIdentifier.AllProjectObjects:
                case ScopeIdentifier.TestEnvironmentResource:
                    // These scopes yield an empty set, so no fingerprints are updated for them.
                    return Array.Empty<ISplSwUnit>();
                default:
                    return null;
            }
        }
    }
}
