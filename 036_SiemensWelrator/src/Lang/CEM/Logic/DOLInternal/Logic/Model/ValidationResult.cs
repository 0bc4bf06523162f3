/*
 * Immutable value describing the outcome of a model validation: an error code plus up to four
 * context objects whose meaning depends on the code. Implicit conversions to and from bool,
 * together with the overloaded |, &, true and false operators, let results be tested in if
 * statements and chained with && and ||, keeping the first failure. ToString turns the code into a
 * readable sentence and fills in the context objects by their pretty names.
 */
using System;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
	public readonly struct ValidationResult
	{
		/// <summary>
		/// Ok is the all-default struct: Error holds the enum's default value and all four object
		/// slots are null.
		/// </summary>
		private static readonly ValidationResult s_Ok = default(ValidationResult);

		/// <summary>
		/// Shared result produced when a plain false is converted to a ValidationResult.
		/// </summary>
		public static ValidationResult UnspecifiedError { get; } = new ValidationResult(ValidationError.Unspecified);

		public static ValidationResult Ok => s_Ok;

		public ValidationError Error{ get; }
		/// <summary>
		/// The slot positions are fixed per error code: ToString reads, for example, the group list
		/// from Object1 and the added count from Object2 for
		/// GroupList_AddCountItems_ExceedsMaxGroups.
		/// </summary>
		public object Object1{ get; }
		public object Object2{ get; }
		public object Object3{ get; }
		public object Object4{ get; }

		public ValidationResult(ValidationError error, object object1 = null, object object2 = null, object object3 = null, object object4 = null)
		{
			Error = error;
			Object1 = object1;
			Object2 = object2;
			Object3 = object3;
			Object4 = object4;
		}

		/// <summary>
		/// Throws InvalidOperationException when the slot is null, otherwise casts. A wrong type
		/// throws InvalidCastException, and a boxed value type must be read as its exact type, so a
		/// boxed int cannot be read as long.
		/// </summary>
		public T GetObject1<T>()
		{
			return (T)(Object1 ?? throw new InvalidOperationException("Object is not available."));
		}

		public T GetObject2<T>()
		{
			return (T)(Object2 ?? throw new InvalidOperationException("Object is not available."));
		}

		public T GetObject3<T>()
		{
			return (T)(Object3 ?? throw new InvalidOperationException("Object is not available."));
		}

		public T GetObject4<T>()
		{
			return (T)(Object4 ?? throw new InvalidOperationException("Object is not available."));
		}


		/// <summary>
		/// IModelElement is tested before IBasePin, so an object implementing both gets the
		/// element's form. A null object yields null, which string interpolation renders as empty
		/// text.
		/// </summary>
		private static String GeneratePrettyName(Object obj)
		{
			if (obj is IModelElement element)
			{
				return element.ToPrettyName();
			}

			if (obj is IBasePin basePin)
			{
				return basePin.ToPrettyName();
			}

			return obj?.ToString(); // For simple values
		}

		public override string ToString()
		{
			// All four names are computed up front even when the chosen message uses fewer of
			// them.
			String o1 = GeneratePrettyName(Object1);
			String o2 = GeneratePrettyName(Object2);
			String o3 = GeneratePrettyName(Object3);
			String o4 = GeneratePrettyName(Object4);

			switch (Error)
			{
			case ValidationError.None:
				return "No error";
			case ValidationError.Unspecified:
				return "Unspecified error";

			case ValidationError.ModelElement_Delete_CantDelete_IModelElement:
				return $"When trying to delete {o1}: Can't delete the element.";

			case ValidationError.GroupList_AddCountItems_ExceedsMaxGroups_IGroupList_intCount:
				// Example: adding 3 items to a list, with Object2 = 3, yields "When trying to add
				// 3 item(s) to <list name>: The maximum allowed groups is exceeded."
				return $"When trying to add {o2} item(s) to {o1}: The maximum allowed groups is exceeded.";
			case ValidationError.GroupList_DeleteOneItem_DeceedsMinGroups_IGroup:
				return $"When trying to delete {o1}: The minimum allowed groups is deceeded.";
			case ValidationError.GroupList_DeleteOneItem_DeceedsMinCausesOrEffectsInMatrix_IGroup:
				return $"When trying to delete {o1}: The minimum allowed causes or effects per matrix is deceeded.";

			case ValidationError.Group_AddCountItems_ExceedsMaxCausesOrEffectsInMatrix_IGroup_intCount:
				return $"When trying to add {o2} item(s) to {o1}: The maximum allowed causes or effects per matrix is exceeded.";
			case ValidationError.Group_DeleteOneItem_DeceedsMinCausesOrEffectsInMatrix_IGroup_intIdx:
				return $"When trying to delete item with index {o2} from {o1}: The minimum allowed causes or effects per matrix is deceeded.";
			case ValidationError.Group_UseFunctionForNewCauseOrEffect_IsInvalidFunction_IGroup_stringFunction:
				return $"When trying to use a function for a new cause or effect of {o1}: The function '{o2}' is invalid.";

			case ValidationError.CauseOrEffect_ChangeName_IsInvalidName_ICauseOrEffect_stringNewName:
				return $"When trying to change the name of {o1}: The name '{o2}' is invalid.";
			case ValidationError.Cause_SetIntersectionWith_ColumnIndexIsOutOfBounds_ICause_IEffect_intColumnIndex:
				return $"When trying to set an intersection between {o1} and {o2}: The column index {o3} is out of bounds.";
			case ValidationError.Cause_SetIntersectionWith_XoonIsOutOfBounds_ICause_IEffect_intColIdx_intXoon:
				return $"When trying to set an intersection between {o1} and {o2} at column index '{o3}': The xoon value {o4} is out of bounds.";

			case ValidationError.Effect_AddIntersectionColumn_ExceedsMaxColumnCount_IEffect:
				return $"When trying to add an intersection column to {o1}: The maximum allowed columns per effect is exceeded.";
			case ValidationError.Effect_AddIntersectionColumn_ColumnIndexIsOutOfBounds_IEffect_intColumnIndex:
				return $"When trying to add an intersection column to {o1}: The column index {o2} is out of bounds.";
			case ValidationError.Effect_DeleteIntersectionColumn_ColumnIndexIsOutOfBounds_IEffect_intColumnIndex:
				return $"When trying to delete an intersection column of {o1}: The column index {o2} is out of bounds.";

			case ValidationError.Intersection_ChangeXoon_XoonIsOutOfBounds_ICause_IEffect_intColIdx_intXoon:
				return $"When trying to change the xoon of an intersection between {o1} and {o2} at column index {o3}: The xoon value {o4} is out of bounds.";

			case ValidationError.Function_ChangeFunction_ReplaceIsInvalid_ICemFunction_stringNewFunction:
				return $"When trying to change {o1}: The replace with {o2} is invalid.";
			case ValidationError.Function_ChangeTypeParameter_ParamNameUnknown_ICemFunction_stringParamName_TypeClass:
				return $"When trying to change the type parameter '{o2}' of {o1}: The parameter name is unknown.";
			case ValidationError.Function_ChangeTypeParameter_TypeIsNotAllowed_ICemFunction_stringParamName_TypeClass:
				return $"When trying to change the type parameter '{o2}' of {o1}: The type '{o3}' is not allowed.";

			case ValidationError.Function_AddTimerFunction_OnlyCausesHaveTimerFunction_ICauseOrEffectFunctionInternal:
				return $"When trying to add a timer function to {o1}: This is only allowed for causes.";
			case ValidationError.Function_AddTimerFunction_HasAlreadyTimer_ICauseOrEffectFunctionInternal:
				return $"When trying to add a timer function to {o1}: The function already has a timer function.";
			case ValidationError.Function_AddTimerFunction_IsInvalidTimerFunction_ICauseOrEffectFunctionInternal_stringTimerFunction:
				return $"When trying to add a timer function to {o1}: The timer function '{o2}' is invalid.";
			case ValidationError.Function_DeleteTimerFunction_HasNoTimer_ICauseOrEffectFunctionInternal:
				return $"When trying to delete a timer function from {o1}: Function has no timer function.";

			case ValidationError.PinList_AddCountPins_BasePinCardinalityIsFixed_IPinList_IBasePin_intCount:
				// Here the count sits in Object3 because Object2 holds the base pin.
				return $"When trying to add {o3} pin(s) to {o1}: The cardinality of {o2} cannot be changed.";
			case ValidationError.PinList_AddCountPins_ExceedsMaxPinsPerFunction_IPinList_intCount:
				return $"When trying to add {o2} pin(s) to {o1}: The maximum allowed pins per function is exceeded.";
			case ValidationError.PinList_AddCountPins_ExceedsMaxPinsForBasePin_IPinList_IBasePin_intCount:
				return $"When trying to add {o3} pin(s) to {o1}: The maximum allowed pins for {o2} is exceeded.";
			case ValidationError.PinList_DeleteOnePin_DeceedsMinPinsForBasePin_IPin:
				return $"When trying to delete {o1}: The minimum allowed pin for this base pin is deceeded.";
			case ValidationError.PinList_DeserializePinAtIndex_CantFindMatchingBasePin_IPinList_stringBasePinName:
				return $"When trying to deserialize a pin to {o1}: Can't find a matching base pin '{o2}' for the pins to insert.";

			case ValidationError.Pin_ChangeIsNegated_TypeIsNotBool_IPin:
				return $"When trying to change the negated state of {o1}: The pin type is not bool.";

			case ValidationError.Deserialize_ErrorDuringJsonDeserialize_stringJsonData_JsonSerializationException:
				// Object1 is not printed for this code; only Object2 appears in the message.
				return $"When trying to deserialize: An error occured (version mismatch?): {o2}";

			default:
				// Any code without its own case falls back to the enum name and the raw ToString
				// of each slot, not the pretty names.
				return $"ValidationResult: {Error} {Object1} {Object2} {Object3} {Object4}";
			}
		}

		/// <summary>
		/// Only ValidationError.None counts as success; every other code, Unspecified included,
		/// converts to false.
		/// </summary>
		public static implicit operator bool(ValidationResult result)
		{
			return result.Error == ValidationError.None;
		}

		/// <summary>
		/// Loses all detail: true becomes Ok and false becomes the shared UnspecifiedError.
		/// </summary>
		public static implicit operator ValidationResult(bool ok)
		{
			return ok ? Ok : UnspecifiedError;
		}

		/// <summary>
		/// Returns a if it succeeded, otherwise b. Through operator true, a || b evaluates b only
		/// when a fails. Example: Ok | errB gives Ok, and errA | errB gives errB.
		/// </summary>
		public static ValidationResult operator |(ValidationResult a, ValidationResult b)
		{
			return a ? a : b;
		}

		/// <summary>
		/// Returns b if a succeeded, otherwise a, so a &amp;&amp; b stops at and returns the first
		/// failure. Example: errA &amp; errB gives errA, and Ok &amp; errB gives errB.
		/// </summary>
		public static ValidationResult operator &(ValidationResult a, ValidationResult b)
		{
			return a ? b : a;
		}

		/// <summary>
		/// C# requires operator true and operator false, alongside &amp; and |, before &amp;&amp;
		/// and || can be used on this type.
		/// </summary>
		public static bool operator true(ValidationResult a)
		{
			return a;
		}

		public static bool operator false(ValidationResult a)
		{
			return !a;
		}
	}
}
