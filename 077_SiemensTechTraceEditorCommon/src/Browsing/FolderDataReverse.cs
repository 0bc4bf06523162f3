/*
 * For a browsable parent backed by a core object, resolves the software target of that parent's
 * target through the online service and adds the folder a subclass chooses for it to the container
 * as a one-item collection. A parent without a core object returns the container unchanged.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Common._Helper.Dlc;

namespace Siemens.TechTrace.Editor.Common.Browsing
{
	abstract class FolderDataReverse
		: FollowRelations
	{
		/// <summary>
		/// Returns the folder belonging to the given target; a null result makes
		/// AddFilteredChildren throw.
		/// </summary>
		protected abstract ICoreObject GetFolder(ICoreObject offlineTarget);

		protected override IBrowsableCollection AddFilteredChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, BrowsableCollectionContainerBase container)
		{
			ICoreObject parentCoreOjbect = BusinessLogicHelper.TryGetCoreObjectFromIBrowsable(parent);
			if (parentCoreOjbect == null)
			{
				return container;
			}

			// The loader is disposed when the method leaves, including when the missing-folder
			// exception is thrown.
			using (var vdlcManager = new DlcLoader(this.WorkingContext))
			{
				var onlineService = vdlcManager.LoadDlc<IOnlineService>(DlcServiceId.OnlineService, false);

				// try to find and add corresponding UnityData:

				var swTarget = BusinessLogicHelper.GetSWTarget(this.WorkingContext, parentCoreOjbect.GetTarget(), onlineService);
				var swTargetUnityFolder = GetFolder(swTarget);
				if (swTargetUnityFolder == null)
				{
					// should never happen, because an online object should always have an corresponnding offline object. TE-3180
					throw new InvalidOperationException("It is not possible that an onlineObject has no offline pendant.");
				}

				var collection = new Siemens.Automation.Basics.Browsing.BrowsableCollection(container.Behavior)
				{
					(IBrowsable)swTargetUnityFolder
				};
						
				container.AddCollection(collection);
				return container;
			}
		}
	}
}
