/*
 * Decides whether a failsafe object wrapping a software-unit code element can be reached from a
 * safety host unit. The object is resolved to an ISwUnitCodeElement and accepted only if its block
 * logic is absent or reports a supported state. The owning unit qualifies directly when it is a
 * safety host; otherwise its referencing targets are scanned for one whose unit is a safety host.
 */
namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter
{
    using System;
    using System.Linq;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.DomainServices.ProgUnit;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;
    using Siemens.Welrator.Safety.Interface.Utilities;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Welrator.Lang.Model.Blocks;

    /// <summary>
    /// Provides common implementations for <see cref="ISwUnitFilterAspects"/>.
    /// </summary>
    internal class SwUnitFilterAspects : ISwUnitFilterAspects
    {
        /// <inheritdoc />
        public bool IsObjectAccessibleBySafetyHost(IFObject fObject)
        {
            // Unresolvable or unsupported objects are never treated as accessible.
            if (!this.IsSupportedCodeElement(fObject, out ISwUnitCodeElement swCodeElement))
            {
                return false;
            }

            var swUnit = swCodeElement.Unit;
            if (this.IsSafetyHost(swUnit))
            {
                return true;
            }

            // Stays false when no referencing target belongs to a safety host.
            bool isExportedForSafetyHost = false;

            foreach (var target in swUnit.ReferenceManager.ReferencingTargets)
            {
                var referencedElement = target.ReferenceManager.GetService<ISwUnit>();
                if (this.IsSafetyHost(referencedElement))
                {
                    // For the default unit, only a target with the element's own name and a
                    // VarTable or Variable type exports it; a non-matching target is skipped, so
                    // later targets are still checked.
                    if (((IUnit)swUnit).IsDefaultUnit)
                    {
                        if (target.Name != swCodeElement.Name ||
                            (target.Type != SwUnitReferenceTargetType.VarTable &&
                             target.Type != SwUnitReferenceTargetType.Variable))
                        {
                            continue;
                        }

                        isExportedForSafetyHost = true;
                        break;
                    }

                    // For a non-default unit, the first safety-host target ends the loop, and only
                    // an ExportUse access qualifier makes the element accessible.
                    isExportedForSafetyHost =
                        swCodeElement.AccessQualifier == UnitElementAccess.ExportUse;
                    break;
                }
            }

            return isExportedForSafetyHost;
        }

        private ISwUnitCodeElement GetS7SwUnitCodeElement(ICoreObject co)
        {
            return SwUnit.ServiceProvider.GetService<ISwUnitCodeElement>(co);
        }

        private bool IsSupportedCodeElement(IFObject fObject, out ISwUnitCodeElement swUnitCodeElement)
        {
            swUnitCodeElement = this.GetS7SwUnitCodeElement(fObject.ExtractEncapsulatedCoreObject());

            if (swUnitCodeElement != null)
            {
                var blockLogic =
                    IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(fObject.ExtractEncapsulatedCoreObject())
                    as IIECPLObject;
                // A null state counts as supported, as does IsSupported true. The state is null
                // when the block logic is missing or is not an IIECPLObject. Any other state
                // rejects the element.
                switch (blockLogic?.ObjectState)
                {
                    case null:
                    case { IsSupported: true }:
                        return true;
                }

                return false;
            }

            return false;
        }

        private bool IsSafetySwUnit(ISwUnit swUnit)
        {
            // A null ClientKey yields false instead of throwing; the comparison is an exact,
            // case-sensitive Equals.
            return swUnit != null && swUnit.ClientKey?.Any(s => s.Equals("Safety")) == true;
        }

        private bool SafetyUnitExists(ISwUnitManager swUnitManager)
        {
            return swUnitManager.GetUnits(true).Any(u => this.IsSafetySwUnit(u));
        }

        private bool IsSafetyHost(ISwUnit swUnit)
        {
            // A non-default unit is a host when it carries the Safety key. The default unit is a
            // host only while no unit from GetUnits(true) carries that key.
            return !((IUnit)swUnit).IsDefaultUnit && this.IsSafetySwUnit(swUnit) ||
                   ((IUnit)swUnit).IsDefaultUnit && !this.SafetyUnitExists(swUnit.Manager);
        }
    }
}
