using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using IBLTag = Siemens.Automation.DomainServices.IBLTag;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
    /// <summary>
    /// Helper for copy and paste operations.
    /// </summary>
    public static class UnitCopyAndMoveHelper
    {
        /// <summary>
        /// Indicates whether a source unit element is denied to move to a target unit.
        /// </summary>
        /// <param name="sourceObject">The source object.</param>
        /// <param name="targetObject">The target object.</param>
        /// <returns>True, if unit element is denied to be moved, else false.</returns>
        /// <exception cref="System.ArgumentNullException">Throws if either <paramref name="sourceObject"/> is <c>null</c> 
        /// or <paramref name="targetObject"/> is <c>null</c>.</exception>
        public static bool IsSourceUnitElementDeniedByTargetUnit(ICoreObject sourceObject, ICoreObject targetObject)
        {
            // Both arguments are checked before any lookup, so a null always throws, even inside a
            // library.
            if (sourceObject == null)
            {
                throw new ArgumentNullException("sourceObject");
            }

            if (targetObject == null)
            {
                throw new ArgumentNullException("targetObject");
            }

            // Objects in a library environment are never blocked from moving.
            if (IecplUtilities.IsInsideLibaryEnvironment(sourceObject) || IecplUtilities.IsInsideLibaryEnvironment(targetObject))
            {
                return false;
            }

            var sourceUnitCodeElement = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnitCodeElement>(sourceObject);
            // If the source is not a unit code element, or the target has no containing unit, the
            // move is not denied.
            var targetUnit = sourceUnitCodeElement?.Manager?.GetContainingUnit(targetObject);

            if (targetUnit == null)
            {
                return false;
            }

            // The move is denied exactly when the target unit's restrictions do not support the
            // source element.
            return !sourceUnitCodeElement.Manager.RestrictionService.IsUnitCodeElementSupported(sourceUnitCodeElement, targetUnit);
        }

        /// <summary>
        /// Tries move a legacy program to a sw unit.
        /// </summary>
        /// <param name="swUnitObj">The swunit object where the program should be moved to.</param>
        /// <param name="ignoreUnresolvableSwUnitRestrictions">flag if unresolvable unit restrictions should be ignored.</param>
        /// <returns>
        /// True if operation was successful.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">Throws if <paramref name="swUnitObj"/> is <c>null</c>.</exception>
        ///  <exception cref="System.InvalidOperationException">Throws if <paramref name="swUnitObj"/> is not a SwUnit core object.</exception>
        public static bool TryMoveLegacyProgramToSwUnit(ICoreObject swUnitObj, bool ignoreUnresolvableSwUnitRestrictions)
        {
            if (swUnitObj == null)
            {
                throw new ArgumentNullException(nameof(swUnitObj));
            }

            // Only an object that resolves to a software unit is accepted.
            var swUnit = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnit>(swUnitObj);
            if (swUnit == null)
            {
                // ReSharper disable LocalizableElement
                throw new InvalidOperationException("Not a software unit in swUnitObj");
                // ReSharper restore LocalizableElement
            }

            // The relocation service comes from the unit's manager and is used without a null
            // check.
            var relocationService = swUnit.Manager.GetService<ISplSwUnitRelocationService>();

            // The ignore flag is passed on unchanged, so its effect is decided by the relocation
            // service.
            return relocationService.TryMoveLegacyProgramToSwUnit(swUnit, ignoreUnresolvableSwUnitRestrictions);
        }

        /// <summary>
        /// Checks a legacy program for unresolvable sw unit restrictions.
        /// </summary>
        /// <param name="target">Legacy program plc coreobject.</param>
        /// <param name="unsupportedCodeElements">Unsupported code elements list.</param>
        /// <param name="unsupportedTags">Unsupported tags list.</param>
        /// <returns>
        /// true if unsupported items are detected else false.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">Throws if <paramref name="target"/> is <c>null</c>.</exception>
        /// <exception cref="System.InvalidOperationException">Throws if <paramref name="target"/> is not a SwUnit core object.</exception>
        public static bool CheckLegacyProgramForUnresolvableSwUnitRestrictions(ICoreObject target, out IList<ISwUnitCodeElement> unsupportedCodeElements, out IList<IBLTag> unsupportedTags)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            // The target must resolve to a software unit, although the parameter is described as
            // the legacy program's PLC.
            var swUnit = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnit>(target);
            if (swUnit == null)
            {
                // ReSharper disable LocalizableElement
                throw new InvalidOperationException($"Plc '{target.GetName()}' is not a software units");
                // ReSharper restore LocalizableElement
            }

            var relocationService = swUnit.Manager.GetService<ISplSwUnitRelocationService>();

            // The check runs on the manager's relocation service, and both lists come from it
            // unchanged.
            return relocationService.CheckLegacyProgramForUnresolvableSwUnitRestrictions(out unsupportedCodeElements, out unsupportedTags);
        }
    }
}
