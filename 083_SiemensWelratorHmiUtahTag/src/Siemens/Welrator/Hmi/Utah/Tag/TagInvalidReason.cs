/*
 * Gives every reason a tag check can report a name, with one enum member for each kind of problem.
 */
namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// Why a tag's value or setting is invalid (None: it is valid).
	/// </summary>
	public enum TagInvalidReason
	{
		/// <summary>
		/// None is 0, the enum's default value, so an unset reason reads as valid. The other
		/// members number upward in order, so inserting one shifts every later value.
		/// </summary>
		None,
		Unspecified,
		Arrays,
		CircularReferenceInMultiplexing,
		ConnectionNotActive,
		ConnectionNotAllowed,
		ConstantLimitsOnly,
		DataTypeIncompatible,
		IncompatibleArrayType,
		IncompatibleDataType,
		IncompatibleParameters,
		IncompatibleStructureType,
		InvalidArrayLength,
		InvalidDataType,
		InvalidIndexDataType,
		InvalidLimitValue,
		LimitHigher,
		LimitLower,
		LogCycleNotAssigned,
		NestingDepthExceeded,
		ObjectNoLongerExists,
		OwnObject,
		ScalingParamterRange,
		/// <summary>
		/// The symbol check on SINAMICS drive connections reports this member and the next one.
		/// </summary>
		SinamicsOnlyParameterAllowed,
		SinamicsParameterNotAvailableInDebug,
		SymbolNotFound,
		SymbolicAccessNotAvailable,
		UnassignableLogCycleDueToDataLogType
	}
}
