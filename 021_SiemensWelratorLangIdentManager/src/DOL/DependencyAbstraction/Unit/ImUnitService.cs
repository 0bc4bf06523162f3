/*
 * Decides whether the context object's unit may reference a tag, block, member type or named value
 * type, and records the outcome as IdentStates flags. An instance holds the context's unit code
 * element and the target's accessibility check. These are set together by
 * GetUnitInfo_FromContextObject or AdaptToNewEnvironment, and both stay null in the shared
 * Default. Each validation first clears the five unit violation flags and asks the accessibility
 * check. It then maps the check's state to at most one violation flag, and any violation clears
 * VALID. If no unit is assigned, the tag and block checks strip the violation flags, while the
 * member and named value type checks return the state unchanged.
 */
using System;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit.Internal;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit
{
    internal class ImUnitService : IImUnitService
    {
        /// <summary>
        /// Fallback used when the unit services are missing. It has no code element and no check,
        /// so Unit, UnitManager and IsDefaultUnit dereference a null UnitCodeElement on this
        /// instance.
        /// </summary>
        internal static readonly IImUnitService Default = new ImUnitService(null, null, CoreExtensionFacade.Instance);

        /// <summary>
        /// Used for every unit service lookup, including the one in CanBeUsed; even Default keeps
        /// the shared facade.
        /// </summary>
        private readonly ICoreExtensionFacade m_CoreExtensionFacade;

        /// <summary>
        /// Returns true if a unit is assigned to the context object.
        /// </summary>
        public bool CanBeUsed
        {
            get
            {
                // The facade is re-queried on every read, so the result follows the current
                // UnitCodeElement after AdaptToNewEnvironment.
                var unitCodeElement = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(UnitCodeElement?.CoreObject);
                if (unitCodeElement == null)
                {
                    return false;
                }

                // A unit counts as assigned only when the manager reports at least one unit.
                var certainTypeOfUnit = unitCodeElement.Manager.GetUnits(true).Any();
                return certainTypeOfUnit;
            }
        }

        /// <summary>
        /// Returns true if core extension for unit services can be obtained. False otherwise.
        /// </summary>
        public bool AreUnitsSupported
        {
            get
            {
                // Only checks that the service exists; unlike CanBeUsed, it does not look at the
                // units.
                var unitCodeElement = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(UnitCodeElement?.CoreObject);
                return unitCodeElement != null;
            }
        }

        public bool IsDefaultUnit
        {
            // A missing unit counts as not the default unit, so the range check in
            // ValidateTagRange still runs.
            get { return (this.Unit != null && this.Unit.IsDefaultUnit); }
        }

        public ISplSwUnit Unit
        {
            get { return UnitCodeElement.Unit; }
        }

        public ISplSwUnitCodeElement UnitCodeElement { get; private set; }

        public ISplSwUnitManager UnitManager
        {
            get
            {             
                return UnitCodeElement.Manager;
            }
        }

        /// <summary>
        /// Either null or set together with UnitCodeElement. The validators reach it only after
        /// CanBeUsed has confirmed that a code element is bound.
        /// </summary>
        private ISplSwUnitAccessibilityCheck UnitAccessibilityCheck { get; set; }

        private ImUnitService(
            ISplSwUnitCodeElement codeElement,
            ISplSwUnitAccessibilityCheck accessibilityCheck,
            ICoreExtensionFacade coreExtension)
        {
            UnitCodeElement = codeElement;
            UnitAccessibilityCheck = accessibilityCheck;
            m_CoreExtensionFacade = coreExtension;
        }

        public static IImUnitService GetUnitInfo_FromContextObject(
            ICoreObject contextObject,
            ICoreExtensionFacade coreExtension)
        {
            // A null context is rejected here, so callers such as the provider must supply one
            // whenever unit access is evaluated.
            if (contextObject == null)
            {
                throw new ArgumentNullException(nameof(contextObject));
            }

            // The code element comes from the context object but the accessibility check from its
            // target, and a missing one of either gives Default rather than a half-filled
            // instance.
            var unitCodeElement = coreExtension.GetUnitService<ISplSwUnitCodeElement>(contextObject);
            if (unitCodeElement == null)
            {
                return Default;
            }

            var accessibilityCheck = coreExtension.GetUnitService<ISplSwUnitAccessibilityCheck>(contextObject.GetTarget());
            if (accessibilityCheck == null)
            {
                return Default;
            }

            return new ImUnitService(unitCodeElement, accessibilityCheck, coreExtension);
        }

        public IdentStates ValidateUnitAccess(IBLTag tag, IdentStates initialIdentState)
        {
            // With no tag or no unit, stale violation flags are removed so that an earlier result
            // does not survive.
            if (tag == null || !CanBeUsed)
            {
                return RemoveInvalidUnitStates(initialIdentState);
            }

            var identAccessibility = m_CoreExtensionFacade.GetUnitService<ISplSwUnitAccessibleElement>(tag.GetCoreObject());
            // Only structured tags contribute a data type element; other tags are checked without
            // a type.
            var dataType = tag.IsStructuredTag()
                ? m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(tag.DataType.CoreObject)
                : null;

            initialIdentState = ValidateUnitAccesibleElementAndType(identAccessibility, dataType, initialIdentState);
            // The range check runs only when the element and its type passed. This keeps an access
            // violation from being overwritten, since ValidateTagRange first clears all violation
            // flags.
            if (ContainsUnitAccessViolation(initialIdentState))
            {
                return initialIdentState;
            }

            return ValidateTagRange(tag, initialIdentState);
        }

        public IdentStates ValidateUnitAccess(IIECPLObject blockObject, IdentStates initialIdentState)
        {
            // Blocks that fail IsSupported(true) are treated like a missing block, and their
            // violation flags are stripped.
            if (blockObject == null || !CanBeUsed || !blockObject.IsSupported(true))
            {
                return RemoveInvalidUnitStates(initialIdentState);
            }

            // This is an explicit cast, so a non-null code element of another type throws
            // InvalidCastException.
            var codeElement = (ISplSwUnitCodeElement)blockObject.UnitCodeElement;
            // The element resolved from GetSourceOfIDB of the block's core object is passed as the
            // type in the accessibility check.
            var codeElemetOfIDB = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(blockObject.CoreObject.GetSourceOfIDB());
            return ValidateUnitAccesibleElementAndType(codeElement, codeElemetOfIDB, initialIdentState);
        }

        public IdentStates ValidateUnitAccess(IMember identMember, IdentStates initialIdentState)
        {
            // Unlike the tag and block overloads, this one leaves the state untouched when nothing
            // can be checked.
            if (identMember == null || !CanBeUsed)
            {
                return initialIdentState;
            }

            var result = initialIdentState;
            // Each external type member gets a relation-only check, and the loop stops at the
            // first violation so its flag is returned. With no members, the input comes back
            // unchanged.
            foreach (var member in IdentManagerStaticHelper.GetExternalTypeMembers(identMember))
            {
                // A member without external block logic gives a null element. Its check then only
                // strips violation flags and reports nothing.
                var usedElement = (ISplSwUnitCodeElement)member.TypeData.GetExternalBlockLogic()?.UnitCodeElement;
                result = ValidateReferenceToUnitOfCodeElement(usedElement, result);

                if (ContainsUnitAccessViolation(result))
                {
                    break;
                }
            }

            return result;
        }

        public IdentStates ValidateUnitAccess(INamedValueType namedValueType, IdentStates initialIdentState)
        {
            if (namedValueType == null || !CanBeUsed)
            {
                return initialIdentState;
            }

            var workingContext = UnitCodeElement.CoreObject.GetWorkingContext();
            ISplSwUnitAccessibleElement splSwUnitAccessibleElement = null;
            // The named value type service is loaded by name from the working context. If it is
            // not a service provider or lacks the accessibility service, no check is made and the
            // input is returned.
            if (workingContext.DlcManager.Load("Siemens.Welrator.Lang.NamedValueTypes.DOL.Service.NamedValueTypesServiceFactoryDlc") is IServiceProvider serviceProvider)
            {
                if (serviceProvider.GetService(typeof(ITiaNamedValueTypesSplSwUnitAccessibility)) is ITiaNamedValueTypesSplSwUnitAccessibility service)
                {
                    // This is an explicit cast, so a named value type that is not
                    // INamedValueTypeInternal throws InvalidCastException.
                    splSwUnitAccessibleElement = service.GetSplSwUnitAccessibleElement((INamedValueTypeInternal)namedValueType);
                }
            }

            if (splSwUnitAccessibleElement == null)
            {
                return initialIdentState;
            }

            // Uses the overload without a type element, which calls the two-argument IsAccessible.
            return ValidateUnitAccesibleElementAndType(splSwUnitAccessibleElement, initialIdentState);
        }

        /// <summary>
        /// Rebinds the service to a new context and target. Both fields are replaced only when both
        /// services exist; otherwise both are cleared, so the instance never holds just one.
        /// </summary>
        public void AdaptToNewEnvironment(ITargetInfo targetInfo, ICoreObject contextObject)
        {
            var codeElement = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(contextObject);
            if (codeElement == null)
            {
                SetFieldsToDefault();
                return;
            }

            var accessibilityCheck = m_CoreExtensionFacade.GetUnitService<ISplSwUnitAccessibilityCheck>(targetInfo.TargetCoreObject);
            if (accessibilityCheck == null)
            {
                SetFieldsToDefault();
                return;
            }

            UnitCodeElement = codeElement;
            UnitAccessibilityCheck = accessibilityCheck;
        }

        public bool ContainsUnitAccessViolation(IdentStates idtStates)
        {
            // True if any of the five unit violation flags is set; other flags are ignored.
            return idtStates.HasAny(
                IdentStates.UNIT_VIOLATION_VAR_READ
                | IdentStates.UNIT_VIOLATION_VAR_WRITE
                | IdentStates.UNIT_VIOLATION_CALL
                | IdentStates.UNIT_VIOLATION_TYPEUSE
                | IdentStates.UNIT_VIOLATION_INVALIDRANGE
            );
        }

        public IdentStates RemoveInvalidUnitStates(IdentStates initialIdentState)
        {
            // Clears only the five unit violation flags. VALID and all other flags stay as they
            // were.
            return initialIdentState
                    & ~IdentStates.UNIT_VIOLATION_VAR_READ
                    & ~IdentStates.UNIT_VIOLATION_VAR_WRITE
                    & ~IdentStates.UNIT_VIOLATION_CALL
                    & ~IdentStates.UNIT_VIOLATION_TYPEUSE
                    & ~IdentStates.UNIT_VIOLATION_INVALIDRANGE
                    ;
        }

        public IdentStates ExtractInvalidUnitStates(IdentStates initialIdentState)
        {
            // Keeps only the five unit violation flags, the complement of RemoveInvalidUnitStates.
            return initialIdentState
                    & (IdentStates.UNIT_VIOLATION_VAR_READ
                    | IdentStates.UNIT_VIOLATION_VAR_WRITE
                    | IdentStates.UNIT_VIOLATION_CALL
                    | IdentStates.UNIT_VIOLATION_TYPEUSE
                    | IdentStates.UNIT_VIOLATION_INVALIDRANGE);
        }

        /// <summary>
        /// Validates unit access on operand's range
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="initialIdentState"></param>
        /// <returns></returns>
        private IdentStates ValidateTagRange(IBLTag tag, IdentStates initialIdentState)
        {
            var result = RemoveInvalidUnitStates(initialIdentState);
            // Default units skip the range check, so their result is just the input with the
            // violation flags removed.
            if (IsDefaultUnit)
            {
                return result;
            }

            var unitCheckresult = result;

            // An unsupported address range clears VALID and sets INVALIDRANGE on a copy that still
            // carries all other flags.
            if (!UnitManager.RestrictionService.IsAddressRangeSupported(tag))
            {
                unitCheckresult = RemoveIdentStateValid(unitCheckresult);
                unitCheckresult |= IdentStates.UNIT_VIOLATION_INVALIDRANGE;
            }

            // Because unitCheckresult starts as the full state, this returns it unchanged when
            // non-zero. With VALID and an unsupported range, the result is INVALIDRANGE with VALID
            // removed.
            return GetAccumulatedCheckResult(result, unitCheckresult);
        }

        /// <summary>
        /// Allows only Block and PlcType code elements to call Validate function. Must not be used for Variable Declaration.
        /// </summary>
        /// <param name="usedElement"></param>
        /// <param name="initialIdentState"></param>
        /// <returns>updated unit violation idtstates.</returns>
        private IdentStates ValidateReferenceToUnitOfCodeElement(ISplSwUnitCodeElement usedElement, IdentStates initialIdentState)
        {
            return ValidateUnitAccesibleElementAndType(usedElement, null, initialIdentState, true);
        }

        /// <summary>
        /// Validates whether or not referencing an accessible element and its type is allowed or not.
        /// </summary>
        /// <param name="usedElement"></param>
        /// <param name="typeOfUsedElement">Use null if no type is present.</param>
        /// <param name="initialIdentState"></param>
        /// <param name="unitRelationsOnly">Indicates if only unit relations must be validated</param>
        /// <returns>updated unit violation idtstates.</returns>
        private IdentStates ValidateUnitAccesibleElementAndType(ISplSwUnitAccessibleElement usedElement, ISplSwUnitAccessibleElement typeOfUsedElement, IdentStates initialIdentState, bool unitRelationsOnly = false)
        {
            // Stale violation flags from an earlier check are cleared first, so only this check's
            // outcome remains.
            var result = RemoveInvalidUnitStates(initialIdentState);
            if (usedElement == null || !CanBeUsed)
            {
                return result;
            }

            var validationResult = SplSwUnitAccessibilityCheckState.Unspecific;
            
            // A relation-only check asks whether the units are related at all, without access
            // rights or a type. Only the out state is used, and the boolean results are ignored.
            if (unitRelationsOnly)
            {
                UnitAccessibilityCheck.IsRelationEstablished(UnitCodeElement, usedElement, out validationResult);
            }
            else
            {
                UnitAccessibilityCheck.IsAccessible(UnitCodeElement, usedElement, typeOfUsedElement, out validationResult);
            }
            
            // A state that maps to no flag leaves the cleared input, VALID included, as the
            // result.
            var unitCheckresult = ConvertValidationResultToIdentStates(validationResult);
            return GetAccumulatedCheckResult(result, unitCheckresult);
        }

        /// <summary>
        /// Allows all Plc code elements to call Validate function. Used for VariableDeclaration.
        /// </summary>
        /// <param name="usedElement"></param>
        /// <param name="initialIdentState"></param>
        /// <returns>updated unit violation idtstates.</returns>
        private IdentStates ValidateUnitAccesibleElementAndType(ISplSwUnitAccessibleElement usedElement, IdentStates initialIdentState)
        {
            var result = RemoveInvalidUnitStates(initialIdentState);
            if (usedElement == null || !CanBeUsed)
            {
                return result;
            }

            var validationResult = SplSwUnitAccessibilityCheckState.Unspecific;
            // The two-argument IsAccessible takes no type element; its out state is mapped the
            // same way as in the other overload.
            UnitAccessibilityCheck.IsAccessible(UnitCodeElement, usedElement, out validationResult);
            var unitCheckresult = ConvertValidationResultToIdentStates(validationResult);
            return GetAccumulatedCheckResult(result, unitCheckresult);
        }

        private IdentStates ConvertValidationResultToIdentStates(SplSwUnitAccessibilityCheckState validationResult)
        {
            // NotOverlappingAddressRange maps to TYPEUSE. Unspecific and any state not listed map
            // to zero, and INVALIDRANGE is never produced here; only ValidateTagRange sets it.
            switch (validationResult)
            {
                case SplSwUnitAccessibilityCheckState.NotAccessible:
                    return IdentStates.UNIT_VIOLATION_VAR_READ;
                case SplSwUnitAccessibilityCheckState.NotOverlappingAddressRange:
                    return IdentStates.UNIT_VIOLATION_TYPEUSE;
                case SplSwUnitAccessibilityCheckState.NotWritable:
                    return IdentStates.UNIT_VIOLATION_VAR_WRITE;
                case SplSwUnitAccessibilityCheckState.NotCallable:
                    return IdentStates.UNIT_VIOLATION_CALL;
                default:
                    return 0;
            }
        }

        private IdentStates GetAccumulatedCheckResult(IdentStates initialIdentState, IdentStates unitCheckresult)
        {
            // Zero means no violation, so the input is kept with VALID intact.
            if (unitCheckresult == 0)
            {
                return initialIdentState;
            }

            // Any violation clears VALID and adds its flag. For example, VALID plus another flag,
            // checked with a NotCallable result, becomes that other flag plus UNIT_VIOLATION_CALL.
            return RemoveIdentStateValid(initialIdentState) | unitCheckresult;
        }

        private IdentStates RemoveIdentStateValid(IdentStates identState)
        {
            return identState & ~IdentStates.VALID;
        }
        private void SetFieldsToDefault()
        {
            // Clearing both fields together keeps the rule that the code element and the check are
            // either both bound or both absent.
            UnitCodeElement = null;
            UnitAccessibilityCheck = null;
        }
    }
}
