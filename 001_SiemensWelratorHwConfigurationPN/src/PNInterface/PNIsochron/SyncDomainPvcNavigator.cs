/*
 * Jumps from the isochronous page to the sync-domain section of the subnet this interface belongs
 * to. The subnet and the sync-domain number are read through a stateful "PnIsochronIFDecentralBL"
 * service.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Isochron;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron
{
	public class SyncDomainPvcNavigator : IPvcNavigator
	{
		private IConfigBase m_Target;

		private IServiceProvider m_ViewContext;

		public SyncDomainPvcNavigator(IConfigBase target, IServiceProvider viewContext)
		{
			m_Target = target;
			m_ViewContext = viewContext;
		}

		public void Navigate()
		{
			// The BL service factory is loaded from the target's DLC manager, not referenced
			// directly.
			IBLService bLService = (m_Target.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory).GetBLService<IStatefulBehavior>(m_Target, "PnIsochronIFDecentralBL");
			IBLProperty<Siemens.Automation.ObjectFrame.ICoreObject> bLProperty = bLService.GetBLProperty<Siemens.Automation.ObjectFrame.ICoreObject>("Subnet");
			IBLProperty<int> bLProperty2 = bLService.GetBLProperty<int>("NumberOfSyncDomain");
			// When the interface has no subnet, Navigate does nothing.
			if (bLProperty.PropertyValue != null)
			{
				int propertyValue = bLProperty2.PropertyValue;
				// The anchor is built from the sync-domain number. For example, domain 2 gives
				// "secSync_2_MainHeader", which is opened on the subnet in the LogicalNet view.
				string anchorName = "secSync_" + propertyValue + "_MainHeader";
				GeneralUtilities.GotoSection(bLProperty.PropertyValue, anchorName, string.Empty, m_ViewContext, "LogicalNet", "Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.ViewManagement.FrameGroupManager");
			}
		}
	}
}
