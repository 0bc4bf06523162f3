/*
 * Wraps an already known called failsafe block together with the ident that refers to it, and
 * exposes the block's plain extension, name and hash. Equality compares the plain called blocks,
 * and it never reports itself as a DB of UDT reference.
 */
using System;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  [Obsolete("This interface has been created due to a workaround for the lib-call-issue, which is a topic to be fixed by IECPL in V14")]
  internal class FLibBlockReference : IFLibBlockReference, IFBlockReference, IEquatable<IFBlockReference>
  {
    private readonly IFBlock m_CalledBlock;

    public FLibBlockReference(IFBlock calledBlock, IIdentWrapper ident)
    {
      Ident = ident;
      this.m_CalledBlock = calledBlock;
    }

    public IFPlainBlock CalledBlock => this.m_CalledBlock.GetFBlockExtension<IFPlainBlock>();

    /// <summary>
    /// Equal when it is the same instance, or when the other is also a library block reference
    /// whose plain called block equals this one's.
    /// </summary>
    public bool Equals(IFBlockReference other) => object.ReferenceEquals((object) other, (object) this) || other is IFLibBlockReference && CalledBlock.Equals(((IFLibBlockReference) other).CalledBlock);

    public string Name => m_CalledBlock.BlockName;

    public IIdentWrapper Ident { get; }

    public bool IsDbOfUdtReference => false;

    public IOfflineBlockBase GetDbOfUDtIfIsDbOfUdtReference() => throw new InvalidOperationException("No DB of UDT");

    /// <summary>
    /// Delegates to the typed Equals with the given object.
    /// </summary>
    public override bool Equals(object obj) => this.Equals(obj as IFBlockReference);

    /// <summary>
    /// Hashes the wrapped called block itself.
    /// </summary>
    public override int GetHashCode() => this.m_CalledBlock.GetHashCode();
  }
}
