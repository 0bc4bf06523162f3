using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using PC = System;
using Siemens.Welrator.AlarmServices.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Alarming
{
    [LogicalModule("AlarmSubsystem", SubsystemKind.Encapsulating, typeof(AlarmSubsystem.IRequiredServices))]
    internal static class AlarmSubsystem
    {
        /// ===========================
        /// Externally usable Interface of the subsystem ("inner-boundary-interface")
        /// Before modification pls see report and description of building block diagram
        ///
        /// @@Boundary-Interface.
        ///
        [BoundaryInterface(typeof(AlarmSubsystem))]
        internal interface IIdentManagerAlarmService
        {
            /// <summary>query the alarm event number by name
            /// ByMachineApp case it is required to have the root type
            /// because multiple instances of the same type are possible in different MachineAppInstances -> error
            /// ByPrograms it is not required because only one instance is possible -> always the own running program</summary>
            /// <param name="block"> Block used to determine the type context of the alarm object</param>
            /// <param name="name"> :name of alarm object used alarm object used for resolve</param>
            GetNumberResult GetAlarmNumberByName(ICoreObject block, string name);
        }

        #region public creation access methods
        ///<summary>
        /// Creates a liming service object for alarm access.
        ///</summary>
        internal static IIdentManagerAlarmService Create(IRequiredServices rs, ITargetInfo targetInfo)
        {
            // The real service is built only for an offline scope with a target that is a classic
            // or 1500 PLC; every other case gets the dummy, which always reports not found.
            if ((targetInfo.TargetCoreObject != null) && !targetInfo.IsScopeNotOffline && (targetInfo.IsClassicPLC || targetInfo.Is1500PLC))
            {
                return new AlarmServiceIdentManager(rs);
            }
            return DummyAlarmServiceIdentManager.Instance;
        }
        #endregion

        internal interface IRequiredServices
        {
            IAlarmServices AlarmServices { get; }
        }


        /// Implementation of building block service.
        private sealed class AlarmServiceIdentManager : IIdentManagerAlarmService
        {
            ///<summary>
            /// Constructor only called from factory which adds events to PL globals
            ///</summary>
            public AlarmServiceIdentManager(IRequiredServices requiredServices)
            {
                if (requiredServices == null)
                {
                    throw new PC::ArgumentNullException("requiredServices");
                }

                this.m_RequiredServices = requiredServices;
            }

            /// <summary>query the alarm event number by name
            /// ByMachineApp case it is required to have the root type
            /// because multiple instances of the same type are possible in different MachineAppInstances -> error
            /// ByPrograms it is not required because only one instance is possible -> always the own running program</summary>
            /// <param name="block"> Block used to determine the type context of the alarm object</param>
            /// <param name="name"> :name of alarm object used for resolve</param>
            public GetNumberResult GetAlarmNumberByName(ICoreObject block, string name)
            {
                IdentStates identState;
                // The state comes back through the out parameter; the number is only meaningful
                // when that state is not REF_NOT_FOUND.
                var number = IdentManagerInternalHelper.GetAlarmNumberByName(name, block, m_RequiredServices.AlarmServices, out identState);


                // Success depends only on the state not being REF_NOT_FOUND; any other state,
                // error flags included, counts as success.
                return new GetNumberResult(identState != IdentStates.REF_NOT_FOUND, number, identState);
            }

            /// <remarks>
            ///This implementation of building block services will keep its required services constant during its life time.
            ///Because of market dependent sw levels, the factory must always be up to date (steady Production)!
            /// @@Information: Do not change these fields!
            ///</remarks>
            private readonly IRequiredServices m_RequiredServices;
        }
        /// <summary>
        /// Stateless singleton used when alarms cannot be resolved for the target.
        /// </summary>
        private sealed class DummyAlarmServiceIdentManager : IIdentManagerAlarmService
        {
            private DummyAlarmServiceIdentManager(){}

            public GetNumberResult GetAlarmNumberByName(ICoreObject block, string name)
            {
                // uint.MaxValue is the number given when nothing was found; check Success before
                // using Number.
                return new GetNumberResult(false, uint.MaxValue, IdentStates.REF_NOT_FOUND);
            }

            public static readonly IIdentManagerAlarmService Instance = new DummyAlarmServiceIdentManager();
        }
    }

    /// <summary>
    /// Immutable from outside: the setters are private and are set only in the constructor.
    /// </summary>
    internal sealed class GetNumberResult
    {
        internal GetNumberResult(bool success, uint number, IdentStates iState)
        {
            Success = success;
            Number = number;
            IdentState = iState;
        }

        internal bool Success { get; private set; }
        internal uint Number { get; private set; }
        internal IdentStates IdentState { get; private set; }
    }
}
