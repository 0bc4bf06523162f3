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
		Conformant = 524292,
		DifferentLibraryVersionUsed = 524293,
		FailSafeNotClassified = NotFaisafeClassified,
		HasAccessToGlobalConstant = GlobalConstantAccess,
		HasAccessToGlobalConstantInInterface = GlobalConstantAccessInInterface,
		HasAccessToSafeAndUnsafeGlobalConstants = 524297,
		HasDifferentNamespaceThanTheType = DifferentNamespaceForVersionAndType,
		HasErroneousSupervision = 524299,
		HasIndirectAccessToGlobalConstantInBody = GlobalConstantIndirectAccessInBody,
		HasIndirectAccessToGlobalConstantInInterfaceOfDependenciesToElementsFromOtherNamespaces = 524301,
		HasIndirectAccessToGlobalConstantInInterfaceOfDependenciesToTheInstanceDataBlockFromOtherNamespaces = 524302,
		HasIndirectAccessToSafeAndUnsafeGlobalConstantViaInterface = 524303,
		LibraryConformant = 524304,
		NeitherAvailableNorMarkedAsLibraryElement = 524305,
		NotEnabled = NotEnabledObjectType,
		VersionHasDifferentNamespaceThanTheType = 524307,
	}
}
