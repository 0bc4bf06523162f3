using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
	/// <summary>
	/// Describes the library conformance state of a PLBlock or library element/type
	/// </summary>
	[PublicUse]
	[Flags]
	public enum LibraryConformanceState
	{
		/// <summary>
		/// Dummy
		/// </summary>
		None = 0,

		/// <summary>
		/// The block/type is library conform
		/// </summary>
		OK = 1,
		
		/// <summary>
		/// The block/type is based on an old library system
		/// </summary>
		OldLibraryConformant = 2,

		/// <summary>
		/// The block/type is based on an old library system and isn't conformed to it
		/// </summary>
		OldNotLibraryConformant = 4,

		/// <summary>
		/// The referenced library types are not uptodate in the referencing block
		/// </summary>
		NotUpToDate = 8,

		/// <summary>
		/// The block is not a valid library element
		/// </summary>
		NotEnabledObjectType = 16,

		/// <summary>
		/// The block is no library conform type
		/// </summary>
		NotSupported = 32,

		/// <summary>
		/// The block is a library type
		/// </summary>
		LibraryElement = 64,

		/// <summary>
		/// Block is not f-safe classified
		/// </summary>
		NotFaisafeClassified = 128,

		/// <summary>
		/// Single instance call
		/// </summary>
		SingleInstanceCall = 256,

		/// <summary>
		/// The block is inconsistent in terms of global data block access
		/// </summary>
		GlobalDBAccess = 512,

		/// <summary>
		/// The block is inconsistent in terms of global tag access
		/// </summary>
		GlobalTagAccess = 1024,

		/// <summary>
		/// The block is inconsistent in terms of global constant access
		/// </summary>
		GlobalConstantAccess = 2048,

		/// <summary>
		/// The block cannot be handled because of the necessity of callee-renumbering
		/// </summary>
		CalleeRenumberingNotPossible = 4096,

		/// <summary>
		/// The block is using register indirect or u-variable indirect memory access
		/// </summary>
		RegisterOrMemoryIndirectAccess = 8192,

		/// <summary>
		/// The block is inconsistent in terms of usage of global constants in the block interface
		/// </summary>
		GlobalConstantAccessInInterface = 16384,

		/// <summary>
		/// The block is inconsistent in terms of usage of indirect access to global constants from the body
		/// </summary>
		GlobalConstantIndirectAccessInBody = 32768,

		/// <summary>
		/// The block has erroneous supervision
		/// </summary>
		ErroneousSupervision = 65536,

		/// <summary>
		/// Different entity types (sm or system sm) were used for versioning and type entity
		/// </summary>
		DifferentNamespaceForVersionAndType = 524288,
		// Members the PLC languages name that this copy lacked (values follow the last one; those the conformance providers
		// test as bits are the states above that their properties name).
		AccessToGlobalDB = GlobalDBAccess,
		AccessToGlobalTag = GlobalTagAccess,
		CalleeRenumberingPossible = CalleeRenumberingNotPossible,
		// The providers OR these in and their properties test the states above with HasFlag: each is the state its name
		// and the check that sets it mean, else a free bit (as sequence values they set NotUpToDate, NotEnabledObjectType,
		// DifferentNamespaceForVersionAndType and other bits). Conformant, stored when nothing was found, is OK.
		Conformant = OK,
		DifferentLibraryVersionUsed = DifferentNamespaceForVersionAndType, // set by the version namespace check
		FailSafeNotClassified = NotFaisafeClassified,
		HasAccessToGlobalConstant = GlobalConstantAccess,
		HasAccessToGlobalConstantInInterface = GlobalConstantAccessInInterface,
		HasAccessToSafeAndUnsafeGlobalConstants = 0x100000,
		HasDifferentNamespaceThanTheType = DifferentNamespaceForVersionAndType,
		HasErroneousSupervision = ErroneousSupervision,
		HasIndirectAccessToGlobalConstantInBody = GlobalConstantIndirectAccessInBody,
		HasIndirectAccessToGlobalConstantInInterfaceOfDependenciesToElementsFromOtherNamespaces = 0x20000,
		HasIndirectAccessToGlobalConstantInInterfaceOfDependenciesToTheInstanceDataBlockFromOtherNamespaces = 0x40000,
		HasIndirectAccessToSafeAndUnsafeGlobalConstantViaInterface = 0x200000,
		LibraryConformant = 524304,
		NeitherAvailableNorMarkedAsLibraryElement = 0x400000,
		NotEnabled = NotEnabledObjectType,
		VersionHasDifferentNamespaceThanTheType = DifferentNamespaceForVersionAndType,
	}
}
