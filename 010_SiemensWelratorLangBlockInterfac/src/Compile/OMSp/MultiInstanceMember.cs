using Siemens.Automation.OMSPlus.Managed;
using IMember = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
	/// <summary>
  /// Represents a (FIRST LEVEL) MULTI INSTANCE.
  /// Multiinstances are declared as non retentive FB_xyz instances, external FB_xyz instances and 
  /// ARRAY[...] OF FB_xyz instances and need to be treated as STRUCT.
	/// A first level multiinstance is never an element of a described STRUCT.
	/// A first level multiinstance is never an element of an array of a described STRUCT.
  /// </summary>
	internal sealed class MultiInstanceMember : FirstLevelMember
	{
		/// <summary>
		/// Area starts and sizes in this layout are in bits and are divided by 8 when written to
		/// the type info.
		/// </summary>
		private readonly IMultiFBLayout m_FBLayout;

    public MultiInstanceMember(IMember member, TargetInfo targetInfo) : base(member, targetInfo)
		{
			m_FBLayout = member.MemoryLayout.MultiFB;
		}
			
	  /// <summary>
	  /// Adds the member to the firstlevel typeinfo
	  /// </summary>
	  /// <param name="typeInfo">TypeInfo</param>
	  /// <exception cref="PlcLanguages.Utilities.Toolbox.OMSPException">Thrown in case of error</exception>
    public override void AddToTypeInfo(FirstLevelTypeInfo typeInfo)
		{
			// add this member to the struct if it is relevant
			if(!IsTypeInfoRelevant)
			{
				return;
			}

			Error result;
			// Only MultiInst and ArrayOfMultiInst are valid here; any other kind throws.
			if (MemberKind == TypeInfoMemberKind.MultiInst)
			{
				var member = new FirstLevelTypeInfo.MultiInstanceMember(Name, Lid, Sdt, HmiAccessible, HmiVisible, HmiReadonly, HmiCached, StructRid, OffsetInfo);

				result = typeInfo.AddMember(member);
			}
			else if (MemberKind == TypeInfoMemberKind.ArrayOfMultiInst)
			{
				// The element size is only passed for arrays; a single instance has no per-element
				// size.
				var member = new FirstLevelTypeInfo.ArrayOfMultiInstance(Name, Lid, Sdt, HmiAccessible, HmiVisible, HmiReadonly, HmiCached, StructRid, OffsetInfo, Dimensions, ElementSize);

				result = typeInfo.AddMember(member);
			}
			else
			{
				throw new BlockInterfaceException("Invalid typeinfo member kind at multiinstance or array of multiinstance");
			}

			if (result.Failed)
			{
				throw new OMSPException("Failed to add member " + Name + " to typeinfo " + typeInfo.Name);
			}
		}

		private FirstLevelTypeInfo.MultiInstanceMember.OffsetInfo OffsetInfo
		{
			get
			{
				// int.MinValue marks a missing classic area. It is allowed only when the classic
				// size is 0, since a zero offset would otherwise be stored for real data.
				if (m_FBLayout.StartOfClassicArea == int.MinValue && m_FBLayout.ClassicAreaSize != 0)
				{
					throw new BlockInterfaceException("StartOfClassicArea is int.MinValue but has a valid size");
				}

				return new FirstLevelTypeInfo.MultiInstanceMember.OffsetInfo
				{
					Evtalinbility = PLMAccessibility,
					Section = m_Line.Section,
					TComOffset = (uint)(m_FBLayout.TComOffset == int.MinValue ? 0 : m_FBLayout.TComOffset / 8), // for the offsetinfo the invalid value is replaced by zero
					OffsetClassic = (uint)(m_FBLayout.StartOfClassicArea == int.MinValue ? 0 : m_FBLayout.StartOfClassicArea / 8),
					OffsetRetain = (uint)(m_FBLayout.StartOfRetainArea / 8),
					OffsetVolatile = (uint)(m_FBLayout.StartOfVolatileArea / 8),
				};
			}
		}

		private FunctionBlockPadding ElementSize
		{
			get
			{
				// For a single instance all sizes stay at their defaults.
				if (!IsArray)
				{
					return new FunctionBlockPadding();
				}

				var elementsInArray = TypeDataUtilities.ElementCount(m_Dimensions, true);

				// Each area size is split evenly over the elements, e.g. a 320-bit retain area
				// over 4 elements gives 80 bits, which is 10 bytes per element.
				var addrParmClassic = (uint)m_FBLayout.ClassicAreaSize / elementsInArray;
				var addrParmRetain = (uint)m_FBLayout.RetainAreaSize / elementsInArray;
				var addrParmVolatile = (uint)m_FBLayout.VolatileAreaSize / elementsInArray;

				var padding = new FunctionBlockPadding
				{
					SizeClassic = addrParmClassic / 8,
					SizeRetain = addrParmRetain / 8,
					SizeVolatile = addrParmVolatile / 8
				};

				return padding;	
			}
		}

		/// <summary>
		/// Is the member relevant for the typeinformation?
		/// Only members who are passed by value are relevant.
		/// </summary>
		protected override bool IsTypeInfoRelevant
		{
			get
			{
        // Anything not passed by value adds nothing to the type info.
        return IsPassedByValue;
      }
    }
  }
}
