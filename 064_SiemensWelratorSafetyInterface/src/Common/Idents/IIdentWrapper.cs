/*
 * Declares the common view of an ident that the other ident wrappers extend. It covers names, the
 * fail-safe flag, operand type and type name, the owning block and data block, the compile
 * interface member, the UDT and data member, state, scope, bit size, reference id, cross-reference
 * locations, slice access and index idents. Optional parts come with Has or TryGet members to test
 * before reading.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Common.Idents.Implementation;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
	public interface IIdentWrapper
	{
		[System.Obsolete("This property has to be completely removed.")]
		IIdent IecplIdent { get; }

		string VariableName { get; } 
		
		string Name { get; }
		
		bool IsFailSafe { get; }
		
		/// <summary>
		/// IdentKind is a [Flags] enum in which many names share one bit. For example, Local,
		/// LocalAccess and InterfaceAccess are all 1, so passing any of them tests the same kind.
		/// </summary>
		bool IsAnyKindContaining(params IdentKind[] containingIdentKinds);
		
		TypeClass OperandType { get; }
		
		string TypeName { get; }
		
		IOfflineBlockBase BlockParent { get; }
		
		IOfflineBlockBase DataBlockBase { get; }
		
		bool HasDataBlockBase { get; }
		
		ICompileInterfaceMember CompileInterfaceMember { get; }
		
		/// <summary>
		/// Offers the Try form alongside HasUdt and Udt, returning the UDT through the out
		/// parameter.
		/// </summary>
		bool TryGetUdt(out IUdt udt);
		
		bool HasUdt { get; }
		
		IUdt Udt { get; }

		bool HasMember { get; }

		IFDataMember Member { get; }

		IdentStates IdentState { get; }

		OperandScope Scope { get; }

		uint BitSize { get; }
		
		int RefId { get; }
		
		IList<CrossRefLocation> XRefLocations { get; }
		
		bool HasSliceAccess { get; }
		
		IEnumerable<IIdentWrapper> IndexIdents { get; }
	}
}
