using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
	/// <summary>
	/// Flags can be combined. Default is NoPlaceholders, which is also the default filter of
	/// GetReferences.
	/// </summary>
	[Serializable]
	[Flags]
	public enum SplUnitReferenceFilterFlags
	{
		None = 0,
		NoPlaceholders = 1 << 0,
		Placeholders = 1 << 1,
		ValidReferences = 1 << 2,
		Recreatables = 1 << 3,

		Default = NoPlaceholders,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Unilateral = 9,
		WithCount = 10,
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		ExceptActiveRevisions = 16,
	}

	/// <summary>
	/// A single check can set several flags at once, for example InvalidName together with one of
	/// its InvalidName_ details. Keep the bit values stable because the type is serializable.
	/// </summary>
	[Serializable]
	[Flags]
	public enum SplUnitReferenceCheckState
	{
		None                                        = 0,
		ValidReference                              = 1 << 0,
		ExistingReference                           = 1 << 1,
		SelfReference                               = 1 << 2,
		CircularReference                           = 1 << 3,
		ReferenceIsPlaceHolder                      = 1 << 4,
		NotExistingReference                        = 1 << 5,
		InvalidName                                 = 1 << 6,
		InvalidName_InvalidCaracters                = 1 << 7,
		InvalidName_NameTooLong                     = 1 << 8,
		InvalidName_Empty                           = 1 << 9,
		ReferenceNotSupported                       = 1 << 10,
		ReferenceNotSupported_BlockTypeIsNotSharedDb= 1 << 11,
		ReferenceNotSupported_SafetyBlock           = 1 << 12,
		ReferenceNotSupported_BlockIsNotOptimized   = 1 << 13,
		ReferenceNotSupported_BlockIsUnderUnit      = 1 << 14,
		ReferenceNotSupported_BlockHasUdtMember     = 1 << 15,
		ReferenceNotSupported_TONotAtTopLevel       = 1 << 16,
		OnlineContext                               = 1 << 17,
		// Members the PLC languages name that this copy lacked: the auto-completion tests a reference as allowed (valid)
		// and existing.
		Allowed = ValidReference,
		Exists = ExistingReference,
	}

	public interface ISplSwUnitReferenceManager : ISwUnitReferenceManager, IBrowsable
	{
		IReadOnlyList<ISplSwUnitReferenceTarget> ReferencedTargets { get; }
		IReadOnlyList<ISplSwUnitReferenceTarget> ReferencingTargets { get; }

		/// <summary>
		/// Returns a flat list of referenced targets, containing always a reference to a UnitElementAccess object 
		/// </summary>
		/// <param name="refTargetTypes">Bitwise combination of UnitReferenceTargetType values specifying the types of references interested in </param>
		/// <param name="flags">Filter flags specifying which references are returned.</param>
		/// <returns>A flat list of targets.</returns>
		IEnumerable<ISplSwUnitReferenceTarget> GetReferences(SwUnitReferenceTargetType refTargetTypes = SwUnitReferenceTargetType.Block | SwUnitReferenceTargetType.UserDefinedType | SwUnitReferenceTargetType.VariableTable, SplUnitReferenceFilterFlags flags = SplUnitReferenceFilterFlags.NoPlaceholders );

		/// <summary>
		/// When forceUniqueName is true, the target name may be changed so that it does not clash
		/// with an existing reference.
		/// </summary>
		ISplSwUnitReferenceTarget CreateReference(string referenceTargetName, SwUnitReferenceTargetType referenceTargetType, bool forceUniqueName = false);
		/// <param name="referenceTargetName">Full qualified name of the target</param>
		/// <param name="referenceTargetType">Type of reference to delete.</param>
		void DeleteReference(string referenceTargetName, SwUnitReferenceTargetType referenceTargetType);
		/// <summary>
		/// Overload that deletes by the target object instead of by name and type.
		/// </summary>
		void DeleteReference(ISplSwUnitReferenceTarget referenceTarget);
		/// <summary>
		/// Returns flags rather than a bool; test the individual bits and do not compare the result
		/// with a single value.
		/// </summary>
		SplUnitReferenceCheckState CheckReference(string referenceTargetName, SwUnitReferenceTargetType referenceTargetType);
		ISplSwUnitReferenceTarget FindReference(string referenceTargetName, SwUnitReferenceTargetType referenceTargetType);
		ISwUnitReferenceTargetInfo GetRequiredReferenceInfo(ISplSwUnitAccessibleElement accessibleElement);
		T GetService<T>();
	}
}
