/*
 * Extension methods that reach the IMember behind a member-structure-data object, a browsable or a
 * structure item. Each returns null when any step of the unwrapping does not find the expected
 * type, so callers must check the result.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Services.BrowsableInterface
{
	internal static class MemberStructureDataExtensions
	{
		public static IMember UnpackToIMember(this IMemberStructureData msd)
		{
			MemberStructureDataUsingIMember memberStructureDataUsingIMember = msd as MemberStructureDataUsingIMember;
			// Only MemberStructureDataUsingIMember carries an IMember; any other implementation,
			// or null, gives null.
			return memberStructureDataUsingIMember?.Member;
		}

		public static IMember UnpackToIMember(this IBrowsable msd)
		{
			IMemberStructureData iMemberStructureData = msd.UnpackToMSD();
			if (iMemberStructureData == null)
			{
				return null;
			}
			return iMemberStructureData.UnpackToIMember();
		}

		public static IMember UnpackToIMember(this IStructureItem msd)
		{
			IUnifiedStructureItemBase unifiedStructureItemBase = msd as IUnifiedStructureItemBase;
			// A structure item that is not an IUnifiedStructureItemBase, or whose block-interface
			// item is not member structure data, gives null.
			IMemberStructureData iMemberStructureData = unifiedStructureItemBase?.BlockInterfaceItem as IMemberStructureData;
			if (iMemberStructureData == null)
			{
				return null;
			}
			return iMemberStructureData.UnpackToIMember();
		}
	}
}
