using System;
using Siemens.Automation.OMSPlus.Managed;
using IMember = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compile.ConfiguredTypes;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
	/// <summary>
  /// Represents a (FIRST LEVEL) PLAIN MEMBER for STRUCT generation.
  /// A plain member is BOOL, BYTE,...,STRUCT,ARRAY[...] OF BOOL,BYTE,...,ARRAY[...] OF STRUCT.
  /// </summary>
	internal sealed class PlainMember : FirstLevelMember
	{
		/// <summary>
		/// Set once by one of the two constructors; IsClassic and IsRetain are never both true, and
		/// both stay false for a volatile member.
		/// </summary>
		private readonly bool IsClassic = false;
		private readonly bool IsRetain = false;
		/// <summary>
		/// Offset is held in bits; OffsetInfo splits it into bytes and a bit position. It stays 0
		/// when the member is not relevant for the type info.
		/// </summary>
		private readonly uint Offset = 0;
		private readonly bool IsDBofTypeMember = false;

    /// <summary>
    /// Constructor for an ordinary interface member: the remanence comes from the declaration line
    /// and the offset is the absolute offset in the layout.
    /// </summary>
    public PlainMember(IMember member, TargetInfo targetInfo) : base(member, targetInfo)
		{
			IsDBofTypeMember = false;
			IsClassic = (m_Line.Remanence == ParameterArea.Classic);
			IsRetain = (m_Line.Remanence == ParameterArea.Retain);

			if (IsTypeInfoRelevant)
			{
				Offset = (uint)m_Layout.AbsoluteOffset;
			}
		}

		/// <summary>
		/// Constructor for a member of a DB derived from a type: the remanence comes from the
		/// substitution specifier instead of the line, and the offset is relative to that area.
		/// </summary>
		public PlainMember(IMember member, TargetInfo targetInfo, OMSPTypeSubstituteSpecification substSpec) : base(member, targetInfo)
		{
			// Must be set before IsTypeInfoRelevant is read below, because that property returns
			// true at once for DBofType members.
			IsDBofTypeMember = true;
			IsClassic = (substSpec == OMSPTypeSubstituteSpecification.Classic);
			IsRetain = (substSpec == OMSPTypeSubstituteSpecification.Retain);

			if (IsTypeInfoRelevant)
			{
				Offset = GetOffset(substSpec);
			}
    }

	  /// <summary>
	  /// Adds the member to the firstlevel typeinfo
	  /// </summary>
	  /// <param name="typeInfo">TypeInfo</param>
	  /// <exception cref="PlcLanguages.Utilities.Toolbox.OMSPException">Thrown in case of error</exception>
    public override void AddToTypeInfo(FirstLevelTypeInfo typeInfo)
		{
			// add this member to the struct if it is relevant
			if (!IsTypeInfoRelevant)
			{
				return;
			}

			// Every case of the switch either assigns result or throws, so it is always assigned
			// before the check below.
			Error result;

      switch (MemberKind)
			{
				case TypeInfoMemberKind.Scalar:
					{
						var member = new FirstLevelTypeInfo.Scalar(Name, Lid, Sdt, HmiAccessible, HmiVisible, HmiReadonly, HmiCached, IsClassic, IsRetain, OffsetInfo);

						result = typeInfo.AddMember(member);
						break;
					}

				case TypeInfoMemberKind.String:
					{
						var member = new FirstLevelTypeInfo.String(Name, Lid, Sdt, HmiAccessible, HmiVisible, HmiReadonly, HmiCached, IsClassic, IsRetain, OffsetInfo, StringLength);

						result = typeInfo.AddMember(member);
						break;
					}

				case TypeInfoMemberKind.Struct:
					{
						var member = new FirstLevelTypeInfo.StructureRef(Name, Lid, Sdt, HmiAccessible, HmiVisible, HmiReadonly, HmiCached, IsClassic, IsRetain, OffsetInfo, StructRid);

						result = typeInfo.AddMember(member);
						break;
					}

        case TypeInfoMemberKind.ArrayOfScalar:
					{
						var member = new FirstLevelTypeInfo.ArrayOfScalar(Name, Lid, Sdt, HmiAccessible, HmiVisible, HmiReadonly, HmiCached, IsClassic, IsRetain, OffsetInfo, Dimensions);

						result = typeInfo.AddMember(member);
						break;
					}

        case TypeInfoMemberKind.ArrayOfString:
					{
						var member = new FirstLevelTypeInfo.ArrayOfString(Name, Lid, Sdt, HmiAccessible, HmiVisible, HmiReadonly, HmiCached, IsClassic, IsRetain, OffsetInfo, Dimensions, Padding, StringLength);
						result = typeInfo.AddMember(member);
						break;
					}

        case TypeInfoMemberKind.ArrayOfStruct:
					{
						var member = new FirstLevelTypeInfo.ArrayOfStructure(Name, Lid, Sdt, HmiAccessible, HmiVisible, HmiReadonly, HmiCached, IsClassic, IsRetain, OffsetInfo, Dimensions, Padding, StructRid);

						result = typeInfo.AddMember(member);
						break;
					}

				// Multiinstance kinds reach this branch too; MultiInstanceMember handles those.
				default:
					throw new OMSPException("Invalid typeinfo member kind.");
			}

			if (result.Failed)
			{
				throw new OMSPException("Failed to add member " + Name + " to typeinfo " + typeInfo.Name);
			}

    }

    /// <summary>
    /// A new OffsetInfo is built on every read, from the current Offset and layout values.
    /// </summary>
    private FirstLevelTypeInfo.PlainMember.OffsetInfo OffsetInfo
		{
			get
			{
				var offsetInfo = new FirstLevelTypeInfo.PlainMember.OffsetInfo
				{
					Evtalinbility = PLMAccessibility,
					Section = m_Line.Section,
					Offset = Offset / 8
				};

				// The TCom offset is always taken from the member layout, even for DBofType
				// members whose Offset was computed by GetOffset.
				var tcomOffset = (uint)m_Layout.TComOffset;
        offsetInfo.TComOffset = tcomOffset / 8;

        // Only a BOOL has a meaningful bit position. For offset 83 this gives BitOffset 3 next to
        // byte 10; other types keep the default bit offset.
        if (IsBool)
				{
					offsetInfo.BitOffset = (byte)(Offset % 8);
          offsetInfo.TComBitOffset = (byte)(tcomOffset % 8);
				}

        return offsetInfo;
			}
		}

    /// <summary>
    /// Return the offset of an DBofType substituted member
    /// </summary>
    /// <param name="substSpec">Substitution specifier</param>
    /// <returns>
    /// The offset of the member.
    /// Based on the substitution specifier the offset is relative to the classic or retain area.
    /// If the member is in the volatile area the classic area is added.
    /// </returns>
    private uint GetOffset(OMSPTypeSubstituteSpecification substSpec)
		{
			// Result is in bits, the same unit as m_Layout.AbsoluteOffset.
			uint offset;        // the relative offset based on the further handling

			switch(substSpec)
			{
				case OMSPTypeSubstituteSpecification.Classic:
					offset = (uint)m_Layout.GetRelativeOffset(MemoryLayoutKind.Classic);
					break;
				case OMSPTypeSubstituteSpecification.Retain:
					offset = (uint)m_Layout.GetRelativeOffset(MemoryLayoutKind.Retain);
					break;
				case OMSPTypeSubstituteSpecification.Volatile:
					// Volatile members are placed after the volatile type coding size, counted
					// from the retain-relative offset.
					offset = (uint)CalcUtils.GetVolatileTypeCodingSize(TargetInfo.Declaration) + (uint)m_Layout.GetRelativeOffset(MemoryLayoutKind.Retain);
					break;
				// Covers any specifier other than Classic, Retain or Volatile.
				default:
					throw new OMSPException("The remanence must be provided when retrieving the offset of an DBofType member");
			}

			return offset;
		}

		/// <summary>
		/// Is the member relevant for the typeinformation?
		/// Volatile overlayed members are irrelevant.
		/// All basetype members are irrelevant.
		/// </summary>
		protected override bool IsTypeInfoRelevant
		{
			get
			{
				// DBofType members skip the overlay and by-value checks and are always relevant.
				if (IsDBofTypeMember)
				{
					return true;
				}

				if (Utilities.IsOverlay(m_Line))
				{
					return false;
				}

				if (!IsPassedByValue)
				{
					return false;
				}

				return true;
			}
		}
	}
}
