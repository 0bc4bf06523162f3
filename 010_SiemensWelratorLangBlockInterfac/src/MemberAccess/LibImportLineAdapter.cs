/*
 * Adapts an XML part line so that library import can write attributes, flags, IDs, offsets, slots
 * and bit sizes into it. The constructor makes sure the line carries a "LibPassing"
 * parameter-passing token; the offset and slot setters record their inputs there and derive the
 * line's StandardOffset and OptimizedOffset. The offset, slot and bit-size setters mark the
 * containing part dirty when they write. Order matters: SetRelativeBitOffset throws if a slot is
 * already recorded, and SetSlotNumber uses a relative offset that was set before it.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using static Siemens.Welrator.Lang.Toolbox.Misc;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess
{
  internal sealed class LibImportLineAdapter : IMemberLibraryAdapter
  {
    private readonly IXmlPartLine m_Line;
    /// <summary>
    /// Token object fetched or created in the constructor; the offset and slot setters store their
    /// raw inputs here.
    /// </summary>
    private readonly Core.Storage.Data.ParameterPassingT m_ParameterPassing;

    public LibImportLineAdapter(IXmlPartLine member)
    {
      m_Line = member ?? throw new System.ArgumentNullException("member");
      m_ParameterPassing = m_Line.GetToken<Core.Storage.Data.ParameterPassingT>("LibPassing", false, false);
      // A line without the token gets a new empty one attached, so the later setters always have a
      // target.
      if (m_ParameterPassing == null)
      {
        m_ParameterPassing = new Core.Storage.Data.ParameterPassingT();
        m_Line.SetToken("LibPassing", m_ParameterPassing);
      }
    }

    public void SetPayload(string name, string value)
    {
      if (name == null)
      {
        throw new System.ArgumentNullException(nameof(name));
      }

      // Known attribute names are mapped to member flags, with the value parsed by IsTrue. Cases
      // that end in break still fall through to the payload store below. S7_NoComplexAccess and
      // HMI_ReadOnly return before reaching it.
      switch (name)
      {
        case "S7_Visible":
          // Visibility is inverted: "S7_Visible" false sets InvisibleInTIA.
          SetFlag(MemberFlags.InvisibleInTIA, !value.IsTrue());
          break;
        case "S7_ReadOnly":
          SetFlag(MemberFlags.ReadOnly, value.IsTrue());
          var parent = m_Line.Parent;
          // A true value marks every ancestor up to, but not including, the first section as
          // ReadOnlyContained; a false value clears only this line's own flag.
          while (value.IsTrue() && parent != null && !parent.IsSection)
          {
            parent.SetFlag(MemberFlags.ReadOnlyContained, true);
            parent = parent.Parent;
          }
          break;
        case "S7_ReadOnlyChildren":
          SetFlag(MemberFlags.HmiReadonlyChildren, value.IsTrue());
          break;
        case "Mandatory":
          SetFlag(MemberFlags.Mandatory, value.IsTrue());
          break;
        case "S7_NoComplexAccess":
          SetFlag(MemberFlags.NoComplexAccess, value.IsTrue());
          return;
        case "HMI_ReadOnly":
          // Currently not supported
          return;
      }
      // Every name that reaches this point, known or unknown, is kept in the line's "PayLoad"
      // dictionary, and a repeated name replaces its earlier value.
      var unsupportedAttributesDic = m_Line.GetToken<PEDictionary<string, string>>("PayLoad", true, false);
      unsupportedAttributesDic[name] = value;
    }

    public void SetFlag(MemberFlags flags, bool value)
    {
      m_Line.SetFlag(flags, value);
    }

    public void SetLocalId(uint localId)
    {
      m_Line.LocalId = localId;
      // The containing part is also offered the ID through TrySetHighestLocalId.
      m_Line.ContainingPart.TrySetHighestLocalId(localId);
    }

    public void SetInternalId(IMember member, uint internalId)
    {
      // Only the concrete Member implementation is accepted, because the line must be re-linked to
      // it after the part changes the ID.
      var impl = member as Member;
      if (impl == null)
      {
        throw new System.InvalidOperationException("InternalId can only be patched for members");
      }
      // ChangeInternalId will work on an unassigned line
      m_Line.ContainingPart.ChangeInternalID(m_Line, true, internalId);
      m_Line.ChangeInternalID(impl);
    }

    bool IMemberLibraryAdapter.SetRId(RId2 rid)
    {
      // Reports true only when ImportRId returns Success; any other result means false.
      return (m_Line.TypeData.ImportRId(m_Line.ContainingPart, rid) == RidChangeResult.Success);
    }

    public void SetContainingFlags(MemberFlags childrenMemberFlags)
    {
      // Only bits inside ChildrenFlagsMask count. When none remain, nothing is written, not even
      // for a section.
      childrenMemberFlags &= MemberFlags.ChildrenFlagsMask;
      if (childrenMemberFlags == MemberFlags.None)
      {
        // No containing flags to set.
        return;
      }

      if (m_Line.IsSection)
      {
        throw new System.NotSupportedException("Wrong level for member " + m_Line?.ToString());
      }

      // The line's children bits are replaced entirely and its other bits are kept: if existing
      // child flags differ from the new ones, only the new ones remain.
      MemberFlags newFlags = (m_Line.MemberFlags & ~MemberFlags.ChildrenFlagsMask) | childrenMemberFlags;
      m_Line.MemberFlags = newFlags;
    }

    public void ResetModificationVersion()
    {
      m_Line.ResetModificationVersion();
    }

    public void SetRelativeBitOffset(uint offset, uint tcomOffset)
    {
      m_ParameterPassing.RelativeBitoffset = offset;
      // uint.MaxValue stands for "no separate tcom offset", so the tcom offset equals the relative
      // offset.
      if (tcomOffset == uint.MaxValue)
      {
        tcomOffset = offset;
      }
      if (m_Line.Remanence == DOLExternal.ParameterArea.Remanent && m_Line.Section != DOLExternal.Section.Constant)
      {
        IDeclaration decl = m_Line.Declaration;
        // For remanent, non-constant members of a PlusPLC FB the two values swap. With offset 16
        // and tcom 32, StandardOffset is normally 32 and OptimizedOffset 16; after the swap they
        // become 16 and 32.
        if (decl.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.FB && decl.IsPlusPLC)
        {
          uint swap = offset;
          offset = tcomOffset;
          tcomOffset = swap;
        }
      }
      m_Line.StandardOffset = (int)tcomOffset;
      m_Line.OptimizedOffset = (int)offset;

      // The line offsets are already written when this throws, but the part is then not marked
      // dirty.
      if (m_ParameterPassing.SlotNumber.HasValue)
      {
        // Avoid dependency from slot to offset!
        throw new BlockInterfaceException(m_Line?.ToString() + ": the slot must be set after the relative offsets!");
      }
      SetDirty();
    }

    public void SetMultiinstanceRelativeBitOffsets(uint classicOffset, uint volatileOffset, uint retainOffset,
      uint tcomOffset = uint.MaxValue)
    {
      m_ParameterPassing.MIClassicRelativeBitOffset = classicOffset;
      m_ParameterPassing.MIVolatileRelativeBitOffset = volatileOffset;
      m_ParameterPassing.MIRetainRelativeBitOffset = retainOffset;
      // Unlike SetRelativeBitOffset, the tcom value is stored as given, even at its default of
      // uint.MaxValue.
      m_ParameterPassing.RelativeBitoffset = tcomOffset;
      if (m_Line.Id == 49u)
      {
        m_Line.StandardOffset = 0;
      }
      SetDirty();
    }

    public void SetDatatypeMemberOffsets(uint nenaOffset, uint classicOffset)
    {
      // Datatype members write both offsets straight to the line without touching the
      // parameter-passing token.
      m_Line.OptimizedOffset = (int)nenaOffset;
      m_Line.StandardOffset = (int)classicOffset;
      SetDirty();
    }

    public void SetSlotNumber(uint slotNumber, int tcomOffset = -1)
    {
      // The raw slot is stored before PrepareSlotNumber can throw, so a rejected slot is still
      // recorded in the token.
      m_ParameterPassing.SlotNumber = slotNumber;

      slotNumber = PrepareSlotNumber(slotNumber);

      // Avoid dependency from slot to offset!
      if (m_ParameterPassing.RelativeBitoffset.HasValue)
      {
        // With a relative offset present, only OptimizedOffset takes the normalized slot plus that
        // offset, and StandardOffset is left as it was.
        int relativeByteOffset = (int)(m_ParameterPassing.RelativeBitoffset.Value);
        int stdByteOffset = OffsetStorage.NormalizeSlot((int)slotNumber, relativeByteOffset);
        m_Line.OptimizedOffset = stdByteOffset;
      }
      else
      {
        int stdByteOffset = OffsetStorage.NormalizeSlot((int)slotNumber, 0);
        m_Line.StandardOffset = stdByteOffset;
        m_Line.OptimizedOffset = stdByteOffset;
      }

      // A non-negative tcomOffset on a PlusPLC declaration overrides StandardOffset; the default
      // -1 leaves it alone.
      if (tcomOffset >= 0 && m_Line.Declaration.IsPlusPLC)
      {
        // The slot number for OptimizedOffset and StandardOffset is the same in case of FB++ and in this particular case
        m_Line.StandardOffset = tcomOffset;
      }
      SetDirty();
    }

    private uint PrepareSlotNumber(uint slotNumber)
    {
      // Constant-section slots are used unchanged.
      if (m_Line.Section == DOLExternal.Section.Constant)
      {
        return slotNumber;
      }

      IDeclaration decl = m_Line.Declaration;
      // FB-family blocks reserve 5 base slots: slot 7 becomes 2, and slot 3 throws. All other
      // blocks subtract nothing.
      int baseSlotSize = (decl.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.FB) ? 5 : 0;
      if (slotNumber < baseSlotSize)
      {
        throw new BlockInterfaceException(string.Format("{0}: the slot {1} must be equal or greater than the base slot count {2}!",
          m_Line, slotNumber, baseSlotSize));
      }
      slotNumber -= (uint)baseSlotSize;
      return slotNumber;
    }

    public void SetSlotNumbers(uint classicNumber, uint volatileNumber, uint retainNumber, int tcomOffset)
    {
      m_ParameterPassing.ClassicSlot = classicNumber;
      // The part is marked dirty before PrepareSlotNumber, so it stays dirty even when the slot is
      // rejected.
      SetDirty();

      uint slotNumber = PrepareSlotNumber(classicNumber);

      // Only the classic slot determines the offsets, and both offsets get the same normalized
      // value with zero relative offset.
      int stdByteOffset = OffsetStorage.NormalizeSlot((int)slotNumber, 0);
      m_Line.StandardOffset = stdByteOffset;
      m_Line.OptimizedOffset = stdByteOffset;

      if (tcomOffset >= 0 && m_Line.Declaration.IsPlusPLC)
      {
        m_Line.StandardOffset = tcomOffset;
      }
    }

    public void SetStructPaddedBitsize(uint optimizedPaddedBitsize, uint standardPaddedBitsize)
    {
      // Padded struct sizes are written to the line's children part, not to the line itself.
      var childrenPart = m_Line.ChildrenPart;
      childrenPart.StandardBitSize = (int)standardPaddedBitsize;
      childrenPart.OptimizedBitSize = (int)optimizedPaddedBitsize;

      SetDirty();
    }

    public void SetPaddedElementBitsize(uint paddedElementSize, bool originalXmlData = false)
    {
      // Only original XML data for a plain struct takes effect, and both sizes are then set to the
      // same value.
      if (originalXmlData)
      {
        if (m_Line.TypeData.IsPlainStruct())
        {
          SetStructPaddedBitsize(paddedElementSize, paddedElementSize);
        }
      }
    }

    public void SetPaddedBitsize(uint paddedSize)
    {
      var typeData = m_Line.TypeData;
      // Arrays and non-struct types are ignored; a plain struct gets the same padded size for both
      // layouts.
      if (typeData.IsArray == false)
      {
        if (typeData.IsPlainStruct())
        {
          SetStructPaddedBitsize(paddedSize, paddedSize);
        }
      }
    }

    public void SetStructOptimizedPaddedBitsize(uint optPaddedSize)
    {
      // Non-struct types return without writing and without marking the part dirty.
      if (!m_Line.TypeData.IsPlainStruct())
      {
        return;
      }
      m_Line.ChildrenPart.OptimizedBitSize = (int)optPaddedSize;
      SetDirty();
    }

    private void SetDirty()
    {
      m_Line.ContainingPart.SetDirty(true);
    }
  }
}
