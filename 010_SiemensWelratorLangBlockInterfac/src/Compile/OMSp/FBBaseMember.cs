using Siemens.Automation.OMSPlus.Managed;
using IMember = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
  /// <summary>
  /// Represents the (FIRST LEVEL) FB BASETYPE PLCM-member for STRUCT generation.
  /// </summary>
	internal class FBBaseMember : ITypeInfoRoot
  {
    /// <summary>
    /// Representation of the base member of a function block
    /// </summary>
    private readonly IMember m_BaseMember;

    public FBBaseMember(IMember baseMember)
    {
      // Only the type data of this member is used, for the struct rid. Offsets and HMI flags are
      // fixed.
      m_BaseMember = baseMember;
    }

	  /// <summary>
	  /// Adds the member to the firstlevel typeinfo
	  /// </summary>
	  /// <param name="typeInfo">TypeInfo</param>
	  /// <exception cref="PlcLanguages.Utilities.Toolbox.OMSPException">Thrown in case of error</exception>
    public void AddToTypeInfo(FunctionBlockInterface typeInfo)
    {
      // base member has no name
      var name = string.Empty;
      // Fixed LID for the unnamed base member.
      var lid = 8u;
      var sdt = SoftDataType.FB;
      var hmiAccessible = true;
      var hmiVisible = true;
      var hmiReadonly = false;
      var hmiCached = false;
      // The struct rid is the current rid of the base member's element type; GetTypeInfoParams
      // uses the same rid.
      var structRid = (uint)((ITypeDataPrivate)m_BaseMember.TypeData).GetElementTypeCurrentRId();

      var member = new FirstLevelTypeInfo.MultiInstanceMember(name, lid, sdt, hmiAccessible, hmiVisible, hmiReadonly, hmiCached, structRid, OffsetInfo);

      if (typeInfo.AddMember(member).Failed)
      {
        throw new OMSPException("Failed to add base member to first level typeinfo.");
      }
    }

    private static FirstLevelTypeInfo.MultiInstanceMember.OffsetInfo OffsetInfo
    {
      get
      {
        // The base member starts at offset 0 of every area in the IDB section.
        var offsetInfo = new FirstLevelTypeInfo.MultiInstanceMember.OffsetInfo
                         {
                           Section = PLMSection.IDB,
                           TComOffset = 0,
                           OffsetClassic = 0,
                           OffsetRetain = 0,
                           OffsetVolatile = 0,
                         };

        return offsetInfo;
      }
    }

	  /// <summary>
	  /// Get the typeinfo params for this member
	  /// </summary>
	  /// <returns>TypeInfoParams</returns>
	  public TypeInfoParams GetTypeInfoParams()
	  {
		  var typeInfoParams = new TypeInfoParams
							   {
								   Rid = new Rid((uint)((ITypeDataPrivate)m_BaseMember.TypeData).GetElementTypeCurrentRId()),
								   isDummy = true,
								   IsCompareRelevant = true
							   };
		  return typeInfoParams;
	  }
  }
}
