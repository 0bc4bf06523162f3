/*
 * Represents a reference to a data block reached through an ident, and derives equality, hashing
 * and UDT information from the block that ident resolves to. HasDataBlock checks that the ident is
 * a type operand whose block can be turned into a failsafe data block, and DataBlock,
 * IsDbOfUdtReference, the equality members and HasUdt build on that check.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Lookup;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.ReleaseCompanion;
using Siemens.Welrator.Safety.Tia.Resources;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  internal class FDataBlockReference : 
    FBlockReferenceBase<IFDataBlockReference>,
    IFDataBlockReference,
    IFBlockReference,
    IEquatable<IFBlockReference>,
    IUdtReference
  {
    public FDataBlockReference(
      IIdentWrapper ident,
      IFailsafeObjectFactory failsafeObjectFactory)
      : base(ident, failsafeObjectFactory)
    {
    }

    public bool HasDataBlock
    {
      get
      {
        if (Ident.IecplIdent is ITypeOperand iecplIdent && iecplIdent.GetBlock() is ICoreObject block)
        {
          IFDataBlock fObject;
          return FailsafeObjectFactory.TryCreate(block, out fObject);
        }
        return false;
      }
    }

    /// <summary>
    /// Creates without any checks, so callers should test HasDataBlock first; otherwise the cast to
    /// ITypeOperand or the factory call can throw.
    /// </summary>
    public IFDataBlock DataBlock => FailsafeObjectFactory.Create<IFDataBlock>(((ITypeOperand) Ident.IecplIdent).GetBlock());

    public override bool IsDbOfUdtReference => HasDataBlock && DataBlock is IFUdtFDataBlock;

    public override IOfflineBlockBase GetDbOfUDtIfIsDbOfUdtReference()
    {
      if (!IsDbOfUdtReference)
        throw new InvalidOperationException("No DB of UDT");
      return DataBlock;
    }

    protected override bool EqualsInternal(IFDataBlockReference other)
    {
      // A reference without a data block never equals anything, and this check comes before the
      // null test, so a null other returns false here instead of throwing.
      if (!HasDataBlock)
        return false;
      if (other == null)
        throw new ArgumentNullException(nameof (other));
      return other.HasDataBlock && DataBlock.Equals((IFObject) other.DataBlock);
    }

    protected override int GetHashCodeInternal()
    {
      // Without a block, the name is hashed instead.
      if (!HasDataBlock)
        return Name.GetHashCode();
      return DataBlock.GetHashCode();
    }

    public IEnumerable<IUdt> ParentUdts => (IEnumerable<IUdt>) Array.Empty<IUdt>();

    public bool HasUdt(out IUdt udt)
    {
      udt = (IUdt) null;
      // A UDT is returned only when the ident is of a UDT-related kind and the data block is a
      // UDT-based failsafe DB that has an F-UDT; in every other case udt stays null and the result
      // is false.
      if (HasDataBlock && Ident.IsAnyKindContaining(IdentKind.E_Data_UDT, IdentKind.UDT))
      {
        if (DataBlock is IFUdtFDataBlock dataBlock && dataBlock.HasFUdt)
          udt = dataBlock.FUdt;
      }
      return udt != null;
    }
  }
}
