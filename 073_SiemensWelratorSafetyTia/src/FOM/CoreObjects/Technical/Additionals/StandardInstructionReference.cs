/*
 * Reference to a library instruction, identified by its name. Two references are equal only when
 * both are of this type and their names match ordinally. LibraryBlocks collects the CPU's blocks
 * whose library version GUID matches the instruction's VersionId and caches that list in two
 * fields.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  internal class StandardInstructionReference : FBlockReferenceBase<IFBlockReference>
  {
    public StandardInstructionReference(IIdentWrapper ident, IFailsafeObjectFactory failsafeObjectFactory)
      : base(ident, failsafeObjectFactory)
    {
    }

    protected override bool EqualsInternal(IFBlockReference other)
    {
      var compareTo = other as StandardInstructionReference;

      return compareTo != null && compareTo.Name.Equals(Name, StringComparison.Ordinal);
    }

    protected override int GetHashCodeInternal()
    {
      return Name.GetHashCode();
    }

    public IEnumerable<IOfflineBlockBase> LibraryBlocks
    {
      get
      {
        // The casts throw if the ident is not an IInstruction or its VersionId is not a Guid.
        var actualVersionId = (Guid)((IInstruction) Ident.IecplIdent).VersionId;

        // The cache is rebuilt on first use, when the instruction's version GUID has changed, or
        // when any cached block is no longer valid. For example, if the version moves from GUID A
        // to GUID B, every CPU block is scanned again and only those carrying B are kept.
        if (m_LibraryBlocks == null || actualVersionId != m_InitiallyReferencedVersionGuid ||
            m_LibraryBlocks.Any(t => !t.IsValid))
        {
          m_InitiallyReferencedVersionGuid = actualVersionId;
          m_LibraryBlocks = Ident.BlockParent.Cpu.GetAllBlocks()
                                    .Where(t =>
                                      {
                                        Guid versionGuid;
                                        return t.TryGetLibraryVersionGuid(out versionGuid) &&
                                                versionGuid.Equals(actualVersionId);
                                      }).ToList();
        }

        return m_LibraryBlocks;
      }
    }

    /// <summary>
    /// m_LibraryBlocks stays null until the first read. m_InitiallyReferencedVersionGuid records
    /// the version that list was built for.
    /// </summary>
    private IEnumerable<IOfflineBlockBase> m_LibraryBlocks;
    private Guid m_InitiallyReferencedVersionGuid;
  }
}
