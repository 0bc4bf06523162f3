/*
 * Represents a multi-instance block reference whose equality and hash code come only from its
 * Name, so two references with the same name count as equal.
 */
using System;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  internal class FMultiInstanceBlockReference : 
    FBlockReferenceBase<IFMultiInstanceBlockReference>,
    IFMultiInstanceBlockReference,
    IFBlockReference,
    IEquatable<IFBlockReference>
  {
    public FMultiInstanceBlockReference(
      IIdentWrapper ident,
      IFailsafeObjectFactory failsafeObjectFactory)
      : base(ident, failsafeObjectFactory)
    {
    }

    protected override bool EqualsInternal(IFMultiInstanceBlockReference other)
    {
      // A null other throws rather than returning false.
      if (other == null)
        throw new ArgumentNullException(nameof (other));
      return this.Name.Equals(other.Name);
    }

    protected override int GetHashCodeInternal() => this.Name.GetHashCode();
  }
}
