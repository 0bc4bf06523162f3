/*
 * Lists the reasons a validation of a model operation can fail. Every member has an explicit
 * number, so its value stays fixed if members are reordered. Each name reads as element,
 * operation, broken rule, then the types and values tied to the failure.
 */
namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
    /// <summary>
    /// Describes the reason why a validation of a model operation failed.
    /// </summary>
    public enum ValidationError
    {
        /// <summary>
        /// Zero means no error; being the enum default, an unset value reads as None.
        /// </summary>
        None = 0,
        Unspecified = 1,
        ModelElement_Delete_CantDelete_IModelElement = 2,
        /// <summary>
        /// Group counts are bounded by ModelLimits.Groups_Min and Groups_Max, which are 1 and 250.
        /// </summary>
        GroupList_AddCountItems_ExceedsMaxGroups_IGroupList_intCount = 3,
        GroupList_DeleteOneItem_DeceedsMinGroups_IGroup = 4,
        GroupList_DeleteOneItem_DeceedsMinCausesOrEffectsInMatrix_IGroup = 5,
        /// <summary>
        /// Causes or effects are bounded by ModelLimits.CauseOrEffect_Min and CauseOrEffect_Max,
        /// which are 0 and 250.
        /// </summary>
        Group_AddCountItems_ExceedsMaxCausesOrEffectsInMatrix_IGroup_intCount = 6,
        Group_DeleteOneItem_DeceedsMinCausesOrEffectsInMatrix_IGroup_intIdx = 7,
        Group_UseFunctionForNewCauseOrEffect_IsInvalidFunction_IGroup_stringFunction = 8,
        CauseOrEffect_ChangeName_IsInvalidName_ICauseOrEffect_stringNewName = 9,
        Cause_SetIntersectionWith_ColumnIndexIsOutOfBounds_ICause_IEffect_intColumnIndex = 10,
        /// <summary>
        /// The XooN range in ModelLimits runs from 1 to 99, so 0 or 100 falls outside it.
        /// </summary>
        Cause_SetIntersectionWith_XoonIsOutOfBounds_ICause_IEffect_intColIdx_intXoon = 11,
        /// <summary>
        /// An effect holds 1 to 5 intersection columns per ModelLimits, so adding a sixth exceeds
        /// the limit.
        /// </summary>
        Effect_AddIntersectionColumn_ExceedsMaxColumnCount_IEffect = 12,
        Effect_AddIntersectionColumn_ColumnIndexIsOutOfBounds_IEffect_intColumnIndex = 13,
        Effect_DeleteIntersectionColumn_ColumnIndexIsOutOfBounds_IEffect_intColumnIndex = 14,
        Intersection_ChangeXoon_XoonIsOutOfBounds_ICause_IEffect_intColIdx_intXoon = 15,
        Function_ChangeFunction_ReplaceIsInvalid_ICemFunction_stringNewFunction = 16,
        Function_ChangeTypeParameter_ParamNameUnknown_ICemFunction_stringParamName_TypeClass = 17,
        Function_ChangeTypeParameter_TypeIsNotAllowed_ICemFunction_stringParamName_TypeClass = 18,
        Function_AddTimerFunction_OnlyCausesHaveTimerFunction_ICauseOrEffectFunctionInternal = 19,
        Function_AddTimerFunction_HasAlreadyTimer_ICauseOrEffectFunctionInternal = 20,
        Function_AddTimerFunction_IsInvalidTimerFunction_ICauseOrEffectFunctionInternal_stringTimerFunction = 21,
        Function_DeleteTimerFunction_HasNoTimer_ICauseOrEffectFunctionInternal = 22,
        PinList_AddCountPins_BasePinCardinalityIsFixed_IPinList_IBasePin_intCount = 23,
        /// <summary>
        /// ModelLimits.Pins_Max is 100 pins.
        /// </summary>
        PinList_AddCountPins_ExceedsMaxPinsPerFunction_IPinList_intCount = 24,
        PinList_AddCountPins_ExceedsMaxPinsForBasePin_IPinList_IBasePin_intCount = 25,
        PinList_DeleteOnePin_DeceedsMinPinsForBasePin_IPin = 26,
        PinList_DeserializePinAtIndex_CantFindMatchingBasePin_IPinList_stringBasePinName = 27,
        Pin_ChangeIsNegated_TypeIsNotBool_IPin = 28,
        /// <summary>
        /// The only member whose name refers to no model element; it covers a failed JSON
        /// deserialize.
        /// </summary>
        Deserialize_ErrorDuringJsonDeserialize_stringJsonData_JsonSerializationException = 29,
    }
}
