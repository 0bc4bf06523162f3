/*
 * Resolves a reference to a standard block through its ident. When the ident's IecplIdent is an
 * ITypeOperand, its GetBlock result is turned into an IStandardBlock by the failsafe object
 * factory. HasStandardBlock probes this with TryCreate, while StandardBlock casts and creates
 * without checks, so the other members test HasStandardBlock before touching StandardBlock.
 * Equality and hashing use the resolved block when there is one and the name otherwise. HasUdt
 * asks the UDT resolver for the type behind a data block that counts as a DB of a UDT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  internal class StandardBlockReference : FBlockReferenceBase<IStandardBlockReference>, IStandardBlockReference
  {
    private readonly IDataBlockUdtResolver m_DataBlockUdtResolver;

    public StandardBlockReference(IIdentWrapper ident, IDataBlockUdtResolver dataBlockUdtResolver, IFailsafeObjectFactory failsafeObjectFactory)
      : base(ident , failsafeObjectFactory)
    {
      m_DataBlockUdtResolver = dataBlockUdtResolver;
    }

    public bool HasStandardBlock
    {
      get
      {
        if (Ident.IecplIdent is ITypeOperand)
        {
          var blockCoreObject = ((ITypeOperand) Ident.IecplIdent).GetBlock();
          if (blockCoreObject != null)
          {
            IStandardBlock block;
            // The created block is discarded; only whether creation succeeded is reported.
            var result = FailsafeObjectFactory.TryCreate(blockCoreObject, out block);
            return result;
          }
        }

        return false;
      }
    }


    public IStandardBlock StandardBlock
    {
      get
      {
        // The direct cast throws when the ident is not an ITypeOperand, so check HasStandardBlock
        // first.
        return FailsafeObjectFactory.Create<IStandardBlock>(
          ((ITypeOperand)Ident.IecplIdent).GetBlock());
      }
    }

    public override bool IsDbOfUdtReference
    {
      get
      {
        // The && short-circuits left to right, so StandardBlock is read only after the ident kind
        // and HasStandardBlock have both passed.
        return 
               Ident.IsAnyKindContaining(IdentKind.IKDBSpecification) &&
                HasStandardBlock &&
                StandardBlock.BlockType == BlockClass.JkGlobalDataBlockDefinition;
      }
    }
    
    public override IOfflineBlockBase GetDbOfUDtIfIsDbOfUdtReference()
    {
      if(!IsDbOfUdtReference)
        throw new InvalidOperationException("No DB of UDT");

      return StandardBlock;
    }

    protected override bool EqualsInternal(IStandardBlockReference other)
    {
      // An unresolved reference is never equal to anything, not even to a reference with the same
      // name. A null other throws only when this reference is resolved.
      if(!HasStandardBlock)
        return false;

      if (other == null) throw new ArgumentNullException("other");
      return other.HasStandardBlock && StandardBlock.Equals(other.StandardBlock);
    }

    protected override int GetHashCodeInternal()
    {
      // The name is the fallback hash; it stays consistent because unresolved references never
      // compare equal.
      if(!HasStandardBlock)
        return Name.GetHashCode();

      return StandardBlock.GetHashCode();
    }

    public IEnumerable<IUdt> ParentUdts
    {
      get
      {
        return Enumerable.Empty<IUdt>();
      }
    }

    public bool HasUdt(out IUdt udt)
    {
      udt = null;

      if (IsDbOfUdtReference)
      {
        // The boolean result of TryGetUdtForDb is ignored; success is read from whether udt was
        // set.
        m_DataBlockUdtResolver.TryGetUdtForDb(StandardBlock.ExtractEncapsulatedBlock<IDataBlock>(), out udt);
      }

      return udt != null;
    }
  }
}
