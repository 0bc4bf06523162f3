using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
	[PublicUse]
	public static class IdentStatesExtensions
	{
		/// <summary>
		/// Checks whether an sepcified value conatins a bitmask.
		/// </summary>
		/// <param name="value">Represents the value.</param>
		/// <param name="flags">Represents the bitmask.</param>
		/// <returns>Retruns <see langword="true" /> if the value contains the bitmask.</returns>
		public static bool Has(this IdentStates value, IdentStates flags)
		{
			// True only when every bit of flags is set; an empty mask always yields true.
			return (value & flags) == flags;
		}

		/// <summary>
		/// Check if a value contains one of the specified flags.
		/// </summary>
		/// <param name="value">Represents the value.</param>
		/// <param name="flags">Represents the bitmask.</param>
		/// <returns>Returns <see langword="true" /> if the value contains one of the specified flags.</returns>
		public static bool HasAny(this IdentStates value, IdentStates flags)
		{
			// True when at least one bit overlaps; an empty mask always yields false.
			return (value & flags) != 0;
		}

		/// <summary>
		/// Masks the value down to the unit-related flags only.
		/// </summary>
		public static IdentStates UnitStates(this IdentStates value)
		{
			return value & (IdentStates.InvalidUnitAccess
			                | IdentStates.MissingUnitReference
			                | IdentStates.UnpublishedUnitAccess
			                | IdentStates.UnpublishedUnitInstanceType
			                | IdentStates.InvalidUnitTagRange);
		}
	}
}
