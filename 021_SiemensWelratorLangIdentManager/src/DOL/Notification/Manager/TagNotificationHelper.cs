/*
 * Small static checks used by the tag notification code: target membership and whether a tag
 * change is relevant to loading.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
	using DependencyAbstraction.Tag;
	using DependencyAbstraction.Tag.Interfaces;
	using DependencyAbstraction;
	using static DependencyAbstraction.Tag.TagServiceEncapsulatingModule;
	using Siemens.Automation.ObjectFrame;

	internal static class TagNotificationHelper
	{
		/// <summary>
		/// Compares the object's own target with the given one using Equals.
		/// </summary>
		internal static bool IsChildOfTarget(ICoreObject obj, ICoreObject target)
		{
			return obj.GetTarget().Equals(target);
		}

		/// <summary>
		/// Drive-range tags always count as relevant. For any other range, a tag counts when the
		/// range's last load-relevant modification is at or after the tag's own modification. For
		/// example, range ticks of 1000 and tag ticks of 900 give true, while tag ticks of 1100
		/// give false.
		/// </summary>
		internal static bool CheckForRelevantTagChange(
			IIMTagServiceSubsystem ts,
			IImTag imTag)
		{
			WelratorAddressRange region = imTag.Address.WelratorAddressRange;
			if (region == WelratorAddressRange.Drive)
			{
				return true;
			}
			long lastModifiedForTag = ts.GetLoadRelevantModifiedFor(region).Ticks;
			long tagModifiedTime = imTag.ModifiedTime.Ticks;
			return lastModifiedForTag >= tagModifiedTime;
		}

	}
}
