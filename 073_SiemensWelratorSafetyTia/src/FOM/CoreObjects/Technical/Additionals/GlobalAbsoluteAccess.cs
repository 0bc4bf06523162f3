/*
 * Two reference types wrap either an identifier or a data member so that they can be compared and
 * asked for their user-defined types (UDTs). GlobalAbsoluteAccessReference compares by its Ident
 * and reports no UDTs. GlobalAccessReference compares by its DataMember and gathers UDTs from the
 * member's parents. It also adds the UDT that the resolver returns for the member's data block.
 * Equals and GetHashCode both depend on the wrapped object, so instances behave consistently in
 * hash sets and dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
	/// <summary>
	/// Two instances that wrap equal identifiers count as the same reference.
	/// </summary>
	class GlobalAbsoluteAccessReference : IUdtReference
	{
		public GlobalAbsoluteAccessReference(IIdentWrapper globalAccess)
		{
			Ident = globalAccess;
		}

		public string Name
		{
			get { return Ident.Name; }
		}

		public IIdentWrapper Ident { get; }

		public bool Equals(IFBlockReference other)
		{
			// Any other IFBlockReference compares unequal, including a GlobalAccessReference that
			// carries an equal Ident.
			if (other is GlobalAbsoluteAccessReference otherConcrete)
			{
				// ReSharper disable once PossibleNullReferenceException
				return Ident.Equals(otherConcrete.Ident);
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as IFBlockReference);
		}

		public override int GetHashCode()
		{
			return Ident.GetHashCode();
		}

		public bool IsDbOfUdtReference
		{
			get
			{
				return false;
			}
		}

		public IOfflineBlockBase GetDbOfUDtIfIsDbOfUdtReference()
		{
			throw new NotImplementedException();
		}

		public IEnumerable<IUdt> ParentUdts
		{
			get { return Enumerable.Empty<IUdt>(); }
		}
		/// <summary>
		/// This always reports no UDT and leaves udt null.
		/// </summary>
		public bool HasUdt(out IUdt udt)
		{
			udt = null;
			return false;
		}
	}

	/// <summary>
	/// Identity comes only from DataMember, and the stored Ident takes no part in Equals or
	/// GetHashCode.
	/// </summary>
	class GlobalAccessReference : IFDataBlockAccessReference, IUdtReference
	{
		public GlobalAccessReference(IIdentWrapper ident, IFDataMember globalAccess, IDataBlockUdtResolver dataBlockUdtResolver)
		{
			DataMember = globalAccess;
			m_DataBlockUdtResolver = dataBlockUdtResolver;
			Ident = ident;
		}

		public string Name
		{
			get { return DataMember.Name; }
		}

		public IIdentWrapper Ident { get; }
		public IFDataMember DataMember { get; }

		public bool Equals(IFBlockReference other)
		{
			if (other is GlobalAccessReference otherConcrete)
			{
				// ReSharper disable once PossibleNullReferenceException
				return DataMember.Equals(otherConcrete.DataMember);
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as IFBlockReference);
		}

		public override int GetHashCode()
		{
			return DataMember.GetHashCode();
		}

		public IEnumerable<IUdt> ParentUdts
		{
			get
			{
				// For example, a member under one UDT-typed parent, inside a data block that the
				// resolver maps to a UDT, yields two entries: the parent's UDT first, then the
				// block's UDT.
				return DataMember.Parents.Where(t => t.IsUdt).Select(t => t.Udt).Concat(GetDbOfUdtUdt());
			}
		}
		public bool HasUdt(out IUdt udt)
		{
			udt = null;
			// If IsUdt is true but Udt is null, the method still returns false.
			if (DataMember.IsUdt)
				udt = DataMember.Udt;
			return udt != null;
		}

		private IEnumerable<IUdt> GetDbOfUdtUdt()
		{
			// Because this is a lazy iterator, the resolver is consulted only when ParentUdts is
			// enumerated, and only for data blocks. A null block or any other block type yields
			// nothing.
			if ((DataMember.Block != null) && (DataMember.Block.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DataBlock) && m_DataBlockUdtResolver.TryGetUdtForDb(DataMember.Block.ExtractEncapsulatedBlock<IDataBlock>(), out IUdt udt))
			{
				yield return udt;
			}
		}

		private readonly IDataBlockUdtResolver m_DataBlockUdtResolver;

		public bool IsDbOfUdtReference
		{
			get
			{
				return false;
			}
		}

		public IOfflineBlockBase GetDbOfUDtIfIsDbOfUdtReference()
		{
			throw new NotImplementedException();
		}
	}
}
