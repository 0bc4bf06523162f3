/*
 * Handles the conditions a load needs on the PLC. It has paired set and reset calls for the PLC
 * password and the stop state, and paired registration and removal of callbacks. It also creates
 * inactive messages for the safety mode, selective load in stop, the stop state and the password.
 * ReInit takes new load service data. SetDifferentFailsafeDataFormat reads a NameObjectCollection
 * and returns a SetConditionStatus.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface ILoadConditionSetter
    {
        void SetPlcPassword();
        void ResetPlcPassword();
        void SetStopPlc();
        void ResetStopPlc();
        void CreateInactiveSafetyModeMessages(ILoadMessageChecker loadMessageChecker, ILoadMessageCategoryLine mainCategoryLine);
        void CreateInactiveSelectiveLoadInStopMessage(ILoadMessageChecker loadMessageChecker, ILoadMessageCategoryLine mainCategoryLine);
        void CheckSafetyLoadConditions();
        /// <summary>
        /// Pairs with UnregisterCallbacks.
        /// </summary>
        void RegisterCallbacks();
        void UnregisterCallbacks();
        void ReInit(ILoadServiceData loadServiceData);
        void SetUpToDateConditionForCurrentSafetyLoadType();
        void CreateInactiveStopPlcMessage();
        void CreateInactivePlcPasswordMessage();
        void SetPlcToStopIfNeeded();
        bool IsDeleteStoreConditionSet();
        SetConditionStatus SetDifferentFailsafeDataFormat(NameObjectCollection args);
    }
}
