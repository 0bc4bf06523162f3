using System;

using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.ControllerTarget;
using Siemens.Welrator.PlcLanguages.ProgUnit.Toolbox.IecplApi;
using Siemens.Welrator.PlcLanguages.ProgUnit.Toolbox.Symbols;
using Siemens.Welrator.PlcLanguages.SoftwareBracket;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    /// <summary>
    /// Evaluates whether a certain program unit is allowed to evtalin target.
    /// </summary>
    internal class UnitAccessCheck : IUnitAccessCheck
    {
        #region Fields
        private readonly ICoreExtensionFacade m_CoreExtensionFacade = CoreExtensionFacade.Instance;
        #endregion

        #region Class Methods
        /// <summary>
        /// Checks whether the SwUnit can access an IEC-PL object. The check depends
        /// on the defined unit element access of the object and the unit references
        /// of the SwUnit.
        /// </summary>
        /// <remarks>
        /// See LRM-GOV "PL Program Units and Project Concept": project unit elements -> Access rights
        /// </remarks>
        /// <exception cref="ArgumentNullException"><paramref name="iecplObject"/> is null</exception>
        /// <exception cref="ArgumentNullException"><paramref name="swUnit"/> is null</exception>
        public bool IsAccessible(ISplSwUnit swUnit, IIECPLObject iecplObject)
        {
            if (swUnit == null)
            {
                throw new ArgumentNullException(nameof(swUnit));
            }

            if (iecplObject is null)
            {
                throw new ArgumentNullException(nameof(iecplObject));
            }

            // The target unit comes from the object's unit code element, so an object without one
            // cannot be checked here.
            ISwUnit targetUnit = iecplObject.UnitCodeElement.Unit;

            // A default unit is a pseudo unit. It sees only objects that are themselves in a
            // default unit, and the reference checks below never apply to it.
            if (swUnit.IsDefaultUnit)
            {
                // pseudo unit (concept "multiple default units")
                return targetUnit.IsDefaultUnit;
            }

            // This runs before the same-unit test. A non-default unit reaches a default-unit
            // object only by an explicit reference, never by the public qualifier.
            if (targetUnit.IsDefaultUnit)
            {
                // (OB) DB MyDB() statement: default unit, but access is allowed because of non-unit code element nature
                // projects from before PLC Language 5.3 contain such DB's
                if (!(iecplObject is IDataBlock))
                {
                    // compiler error or code is contrary to LRM
                    return false;
                }

                // external reference to DB
                return IsValid(
                           swUnit.ReferenceManager.CheckReference(
                               iecplObject.Name,
                               SwUnitReferenceTargetType.TargetObject))
                       || IsValid(
                           swUnit.ReferenceManager.CheckReference(
                               iecplObject.Name,
                               SwUnitReferenceTargetType.Bracket))
                       || DetermineReferenceTargetIsAccessibleNonUnitCodeObject(swUnit, iecplObject.Name);
            }

            // The same unit always has access, whatever its access qualifier.
            if (swUnit.Equals(targetUnit))
            {
                return true;
            }

            // reference from swUnit to targetUnit?
            bool isUnitReferenceValid = IsValid(
                swUnit.ReferenceManager.CheckReference(
                    targetUnit.Name,
                    SwUnitReferenceTargetType.CodeElement));
            // Without a valid code-element reference to the target unit, even public elements stay
            // hidden.
            if (!isUnitReferenceValid)
            {
                return false;
            }

            // try to make access even more precise if target is a unit code element
            return iecplObject.UnitCodeElement.AccessQualifier == UnitElementAccess.Public;
        }

        /// <summary>
        /// Returns true when any bracket referenced by the unit holds an item whose name matches,
        /// ignoring case. Targets of other types, and brackets without a host, are skipped.
        /// </summary>
        private bool DetermineReferenceTargetIsAccessibleNonUnitCodeObject(ISplSwUnit swUnit, string referenceName)
        {
            foreach (ISplSwUnitReferenceTarget target in swUnit.ReferenceManager.ReferencedTargets)
            {
                if (target.Type != SwUnitReferenceTargetType.Bracket)
                {
                    continue;
                }

                // The cast assumes every Bracket-type target is a simple reference target. Any
                // other implementation throws InvalidCastException here.
                var simpleSwUnitReferenceTarget = (ISplSimpleSwUnitReferenceTarget) target;
                ISWBracketHost bracketHost = simpleSwUnitReferenceTarget.TargetObject?.GetService<ISWBracketHost>();
                if (bracketHost == null)
                {
                    continue;
                }

                foreach (ISWBracket swBracket in bracketHost.Brackets)
                {
                    foreach (ISWBracketItem swBracketItem in swBracket.Items)
                    {
                        var coreObject = swBracketItem.GetService<Automation.ObjectFrame.ICoreObject>();
                        // The name match ignores case and culture, so "MyDB" and "mydb" count as
                        // the same item.
                        if (string.Compare(coreObject.GetName(), referenceName, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks whether the SwUnit can access an Tag. The check depends
        /// on the defined unit element access of the object and the unit references
        /// of the SwUnit.
        /// </summary>
        /// <remarks>
        /// See LRM-GOV "PL Program Units and Project Concept": project unit elements -> Access rights
        /// </remarks>
        /// <exception cref="ArgumentNullException"><paramref name="swUnit"/> is null</exception>
        /// <exception cref="ArgumentNullException"><paramref name="tag"/> is null</exception>
        public bool IsAccessible(ISplSwUnit swUnit, IBLTag tag)
        {
            if (swUnit == null)
            {
                throw new ArgumentNullException(nameof(swUnit));
            }

            if (tag == null)
            {
                throw new ArgumentNullException(nameof(tag));
            }

            // For tags, the unit is resolved through the tag table, so all tags in one table share
            // its unit and access qualifier.
            var targetUnitCodeElement = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(tag.TagTable);
            ISplSwUnit targetUnit = targetUnitCodeElement.Unit;

            // Same default-unit rule as for IEC-PL objects. Unlike that overload, there is no
            // data-block exception for default-unit targets.
            if (swUnit.IsDefaultUnit)
            {
                // pseudo unit (concept "multiple default units")
                return targetUnit.IsDefaultUnit;
            }

            if (swUnit.Equals(targetUnit))
            {
                return true;
            }

            // reference from swUnit to targetUnit?
            bool isUnitReferenceValid = IsValid(
                swUnit.ReferenceManager.CheckReference(
                    targetUnit.Name,
                    SwUnitReferenceTargetType.CodeElement));
            if (!isUnitReferenceValid)
            {
                return false;
            }

            // try to make access even more precise if target is a unit code element
            return targetUnitCodeElement.AccessQualifier == UnitElementAccess.Public;
        }

        /// <summary>
        /// Both flags must be set. A reference that exists but is not allowed, or is allowed but
        /// not present, counts as invalid.
        /// </summary>
        private static bool IsValid(SplUnitReferenceCheckState checkState)
        {
            return checkState.HasFlag(SplUnitReferenceCheckState.Exists)
                   && checkState.HasFlag(SplUnitReferenceCheckState.Allowed);
        }
        #endregion
    }
}
