/*
 * Checks whether a block may use an external block or named value type across software unit
 * boundaries, and turns a failed check into a compiler message. The constructor gets the unit
 * accessibility service for the block's controller target. While project conversion is active it
 * holds no service, and every check then reports access as allowed. Both CheckUnitAccess overloads
 * resolve the external entity to a unit-accessible element and pass it, with this block's element,
 * to the service. CreateTypeError maps a failing state to an error; a null result means access is
 * allowed.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using System;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
    internal sealed class UnitAccessChecker : IUnitAccessChecker
    {
        private readonly ISplSwUnitAccessibilityCheck m_Checker;
        private readonly IIECPLObject m_IecplObject;

        internal ISplSwUnitAccessibleElement UnitAccessibleElement
        {
            get
            {
                // Explicit cast: a unit code element that does not implement
                // ISplSwUnitAccessibleElement throws InvalidCastException, and a null element
                // gives null.
                return (ISplSwUnitAccessibleElement)m_IecplObject.UnitCodeElement;
            }
        }

        public UnitAccessChecker(IDeclaration decl)
            : this(decl.BlockLogicObject)
        {
        }

        public UnitAccessChecker(IIECPLObject block)
        {
            m_IecplObject = block;

            // During project conversion m_Checker stays null, which makes CanCheckAccess false and
            // turns off every check.
            if (BlockInterfaceContext.IsProjectConvertActive)
            {
                return;
            }

            ISplSwUnitServiceFactory unitServiceFactory = block.DlcLocater().GetCommonService<ISplSwUnitServiceFactory>();
            m_Checker = unitServiceFactory.GetSplUnitService<ISplSwUnitAccessibilityCheck>(block.ControllerTarget);
        }

        public bool CanCheckAccess
        {
            get
            {
                return m_Checker != null;
            }
        }

        public bool IsUnitAccessible(ICoreObject externalBlock, Section section = Section.Temp)
        {
            // True when checking is not possible or CheckUnitAccess produced no message.
            return !CanCheckAccess || CheckUnitAccess(externalBlock, section) == null;
        }

        public CompilerMessage CheckUnitAccess(ICoreObject externalBlock, Section section = Section.Temp)
        {
            if (!CanCheckAccess || externalBlock == null || m_Checker == null)
            {
                return null;
            }

            // An external block with no IECPL object or no unit code element is treated as
            // accessible.
            var accessibleElement = (ISplSwUnitAccessibleElement)externalBlock.GetIECPLObject()?.UnitCodeElement;
            if (accessibleElement == null)
            {
                return null;
            }

            return CheckIsInterfaceMemberAccessible(accessibleElement, section, externalBlock.GetName());
        }

        public CompilerMessage CheckUnitAccess(INamedValueType externalNamedValueType, Section section = Section.Temp)
        {
            if (!CanCheckAccess || externalNamedValueType == null || m_Checker == null)
            {
                return null;
            }

            var unitAccessibleCheck = (ISplSwUnitAccessibleElement)null;
            // The named value type's element comes from a service in a DLC loaded by name. If the
            // working context, the DLC, the service or the element is missing, null is returned
            // and access counts as allowed. The cast below throws when the type is not an
            // INamedValueTypeInternal.
            var dscContainer = m_IecplObject.GetWorkingContext()?.DlcManager.Load("Siemens.Welrator.Lang.NamedValueTypes.DOL.Service.NamedValueTypesServiceFactoryDlc");
            var namedValueTypeServiceProvider = dscContainer as IServiceProvider;
            if (namedValueTypeServiceProvider != null)
            {
                var checkerService = namedValueTypeServiceProvider.GetService(typeof(ITiaNamedValueTypesSplSwUnitAccessibility)) as ITiaNamedValueTypesSplSwUnitAccessibility;
                if (checkerService != null)
                {
                    unitAccessibleCheck = checkerService.GetSplSwUnitAccessibleElement((Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects.INamedValueTypeInternal)externalNamedValueType);
                }
            }

            if (unitAccessibleCheck == null)
            {
                return null;
            }

            // Messages name the type by its namespace-qualified name.
            var externalTypeName = Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NamespaceUtilities.GetFullyQualifiedName(externalNamedValueType.Name, externalNamedValueType.Namespace);
            return CheckIsInterfaceMemberAccessible(unitAccessibleCheck, section, externalTypeName);
        }

        private CompilerMessage CheckIsInterfaceMemberAccessible(ISplSwUnitAccessibleElement externalAccessibleElement, Section section, string entityName)
        {
            SplSwUnitAccessibilityCheckState accessCheckState;
            // An accessible element gives null; otherwise the state returned through the out
            // parameter chooses the message.
            return m_Checker.IsInterfaceMemberAccessible(UnitAccessibleElement, externalAccessibleElement, out accessCheckState)
                ? null
                : CreateTypeError(externalAccessibleElement, accessCheckState, section, entityName);
        }

        private CompilerMessage CreateTypeError(ISplSwUnitAccessibleElement externalAccessibleElement, SplSwUnitAccessibilityCheckState accessCheckState, Section section, string externalTypeName)
        {
            switch (accessCheckState)
            {
                case SplSwUnitAccessibilityCheckState.MismatchingUnitAccessQualifier:
                    // A qualifier mismatch is ignored in the constant section when both elements
                    // share a unit and this block's effective access qualifier is Write.
                    if(section == Section.Constant && UnitAccessibleElement?.Unit == externalAccessibleElement.Unit &&
                        UnitAccessibleElement?.EffectiveAccessQualifier == SplSwUnitElementAccess.Write )
                    {
                        return null;
                    }

                    return CompilerErrorFactory.CreateTypeError("MsgAccessInValid", externalTypeName);

                case SplSwUnitAccessibilityCheckState.MissingUnitReference:
                    var externalUnit = externalAccessibleElement.Unit.Name;
                    // The message names this block's unit and the external unit it lacks a
                    // reference to.
                    return CompilerErrorFactory.CreateTypeError("MsgMissingUnitReference", UnitAccessibleElement.Unit.Name, externalUnit);

                case SplSwUnitAccessibilityCheckState.MismatchingUnitAccessModifier:
                    return CompilerErrorFactory.CreateTypeError("MsgAccessNotAllowed", externalTypeName);

                default:
                    // Any state without a message throws, so a new state value needs its own case
                    // here.
                    throw new InvalidOperationException(string.Format("Unit access check state '{0}' has no associated feedback message.", accessCheckState));
            }
        }
    }
}
