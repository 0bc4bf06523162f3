/*
 * Records one interface member that is an instance of an external type. It keeps the member's
 * path, name, section and set-point flag. For multi-instance types it also keeps the member's
 * start offsets in the retained, volatile and classic realms. The path string and the MemberID are
 * kept in step: the ID is parsed lazily from the path, and ChangeInternalId rewrites both.
 * Equality compares the member ID and the owning type's library reference.
 */
using System;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockSt.DOLInternal;
using Siemens.Welrator.Lang.IrSwTarget.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
  sealed class Usage : IEquatable<Usage>
  {
    #region Constructors
    public Usage(IExternalType externalType, string name, string path, Section section)
    {
      ExternalType = externalType;
      Name = name;
      m_Path = path;
      Section = section;
    }

    /// <summary>
    /// The name is kept only for user-visible lines. The ID is stored directly, so MemberID need
    /// not parse the path.
    /// </summary>
    public Usage(IExternalType externalType, ILine line)
      : this(externalType, line.IsUserVisible ? line.Name : null, line.MemberID.ToString(), line.Section)
    {
      m_MemberID = line.MemberID;
    }
    #endregion Constructors

    #region Properties

    public IExternalType ExternalType { get; internal set; }

    public string Name { get; set; }

    public string Path { get { return m_Path; } }

    public MemberID MemberID
    {
      get
      {
        // Parsed from the path on first use when the constructor got only a path string.
        if (m_MemberID.IsEmpty())
        {
          m_MemberID = new MemberID(m_Path);
        }
        return m_MemberID;
      }
    }

    public int RetainedOffset { get { return m_RetainedOffset; } }

    public int VolatileOffset { get { return m_VolatileOffset; } }

    public int ClassicOffset { get { return m_ClassicOffset; } }

    public bool HasSetPoint { get; set; }

    public Section Section { get; internal set; }

    /// <summary>
    /// type of interface cross reference code which is needed to write the cross reference
    /// </summary>
    public CrossRefAccessKind XRefAccessKind
    {
      get
      {
        // get XRef kind
        CrossRefAccessKind xrefKind = CrossRefAccessKind.CPXrefAccessOut;
        // Non-multi-instance types always give Out. Multi-instance types give InOut for Static
        // members and In for every other section.
        if (ExternalType.IsMultiFB)
        {
          if (Section == Section.Static)
          {
            xrefKind = CrossRefAccessKind.CPXrefAccessInOut;
          }
          else
          {
            xrefKind = CrossRefAccessKind.CPXrefAccessIn;
          }
        }
        return xrefKind;
      }
    }
    #endregion Properties

    #region Methods
    /// <summary>
    /// Replaces only the last ID element and rewrites the path, so Write persists the new ID.
    /// </summary>
    public void ChangeInternalId(uint newId)
    {
      m_MemberID = MemberID.ReplaceLastID(newId);
      m_Path = m_MemberID.ToString();
    }

    public void UpdateOffsets(int retainStart, int volatileStart, int classicStart)
    {
      m_RetainedOffset = retainStart;
      m_VolatileOffset = volatileStart;
      m_ClassicOffset = classicStart;
    }

    /// <summary>
    /// Copies the three realm starts and ignores m_Size, which GetMultiFBOffsets reads from the
    /// external type instead.
    /// </summary>
    public void UpdateOffsets(MultiFBOffsets o)
    {
      m_RetainedOffset = o.m_RetainRealm;
      m_VolatileOffset = o.m_VolatileRealm;
      m_ClassicOffset = o.m_ClassicRealm;
    }

    /// <summary>
    /// Reading MultiFBSize can load the owning type's sizes through its manager.
    /// </summary>
    public MultiFBOffsets GetMultiFBOffsets()
    {
      return new MultiFBOffsets
      {
        m_RetainRealm = m_RetainedOffset,
        m_VolatileRealm = m_VolatileOffset,
        m_ClassicRealm = m_ClassicOffset,
        m_Size = ExternalType.MultiFBSize
      };
    }

    /// <summary>
    /// Two usages of types with null library references are equal when their member IDs match.
    /// ExternalType must be set on both.
    /// </summary>
    public bool Equals(Usage other)
    {
      if (other == null)
        return false;
      return  this.MemberID == other.MemberID && this.ExternalType.LibRef == other.ExternalType.LibRef;
    }

    public override string ToString()
    {
      var sb = new System.Text.StringBuilder("id=");
      sb.Append(MemberID); sb.Append("  r/v/c="); sb.Append(RetainedOffset); sb.Append(" / "); sb.Append(VolatileOffset); sb.Append(" / "); sb.Append(ClassicOffset);
      // The Unknown section is left out of the text.
      if (Section != Section.Unknown)
      { sb.Append("  "); sb.Append(MemberUtilities.AsString(Section)); }
      return sb.ToString();
    }
    #endregion // Methods

    #region Fields

    /// <summary>
    /// The path is the persisted form of the member ID; ChangeInternalId keeps it matching
    /// m_MemberID.
    /// </summary>
    string m_Path;
    MemberID m_MemberID;
    int m_RetainedOffset;
    int m_VolatileOffset;
    int m_ClassicOffset;

    #endregion
  }
}
