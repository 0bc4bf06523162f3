/*
 * Declares the unit service that checks cross-unit access for an ident context, and a provider
 * that hands the service out. Each ValidateUnitAccess overload takes the current IdentStates and
 * returns a new value. A caller can therefore thread one state through several checks. The
 * Contains, Remove and Extract members then work on the unit-related part of that state.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit.Interfaces
{
    /// <summary>
    /// Unit service for the context: checks whether an ident may evtalin tag, block, named value
    /// type or member across unit boundaries.
    /// </summary>
    internal interface IImUnitService
    {
        ISplSwUnitManager UnitManager { get; }

        ISplSwUnit Unit { get; }

        ISplSwUnitCodeElement UnitCodeElement { get; }

        bool CanBeUsed { get; }

        bool AreUnitsSupported { get; }

        bool IsDefaultUnit { get; }

        IdentStates ValidateUnitAccess(IBLTag tag, IdentStates initialIdentState);

        IdentStates ValidateUnitAccess(IIECPLObject blockObject, IdentStates initialIdentState);

        IdentStates ValidateUnitAccess(INamedValueType namedValueType, IdentStates initialIdentState);

        IdentStates ValidateUnitAccess(IMember identMember, IdentStates initialIdentState);

        bool ContainsUnitAccessViolation(IdentStates idtStates);

        IdentStates RemoveInvalidUnitStates(IdentStates initialIdentState);

        IdentStates ExtractInvalidUnitStates(IdentStates initialIdentState);

        /// <summary>
        /// Takes the target and the context object together, so moving the service to another
        /// environment hands both over in one call.
        /// </summary>
        void AdaptToNewEnvironment(ITargetInfo targetInfo, ICoreObject contextObject);
    }

    internal interface IImUnitServiceProvider
    {
        IImUnitService GetImUnitService { get; }
    }
}
