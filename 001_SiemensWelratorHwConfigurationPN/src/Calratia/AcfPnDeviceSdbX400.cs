/*
 * Decides which child objects count as the submodules of a module. Head modules, and modules at
 * position 4 or below, use the shared sorted lookups. Modules beyond position 4 go through a local
 * filter over the module's linked elements.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Calratia
{
	[Acf("AcfPnDeviceSdbX400", 11, 0, 0, 0)]
	internal class AcfPnDeviceSdbX400 : AcfPnDeviceSdbStrategy
	{
		public AcfPnDeviceSdbX400(IAcfInfo acfInfo) : base(acfInfo)
		{
		}

		protected override IList<IConfigBase> GetSubmodulesInternal(IConfigBase module)
		{
			if (DeviceItemType.IsHeadmodule(module))
				return PnNavigationUtility.GetHeadSubmodulesSorted(module);
			else
			{
				AttributeAccessCode code = new AttributeAccessCode();
				// The position number is read with 0 as the fallback, so a module without it takes
				// the generic sorted path. Position 5 or higher selects the port-type filter.
				if (module.AttributeAccess.GetAnyAttribute<int>(AttributeNames.PositionNumber, code, 0) > 4)
					return GetPortTypeSubmodulesSorted(module);
				else
				{
					return PnNavigationUtility.GetSubmodulesSorted(module);
				}
			}
		}

		/// <summary>
		/// Returns matching linked elements in the order the link access yields them. A null module
		/// or a null link list gives an empty list, never null.
		/// </summary>
		private static IList<IConfigBase> GetPortTypeSubmodulesSorted(IConfigBase module)
		{
			var ret = new List<IConfigBase>();

			if (module == null)
				return ret;

			var portList = module.AcfManager.LinkAccess.GetLinkedObjects((int)DeviceItemData.Elements);
			if (portList == null)
				return ret;

			//PortType (e.g. F2FX): There is only one "real" port available, all other ports are virtual "port modules"
			//These interfaces submodules.
			if (portList.Count == 1)
			{
				foreach (IConfigBase port in portList)
				{
					if (port.AttributeAccess.GetAnyAttribute<byte>(AttributeNames.VirtualInterface) >= VirtualInterfaceValues.Port1)
					{
						var deviceItemType = DeviceItemType.Get(port, 0);
						if (deviceItemType == null)
							continue;

						if (deviceItemType.Submodule || deviceItemType.Port)
							ret.Add(port);
					}
				}
			}
			//Port type module (e.g. M8) modules: All ports are "port modules".
			//These are the interface submodules
			else
			{
				foreach (IConfigBase port in portList)
				{
					var deviceItemType = DeviceItemType.Get(port, 0);
					if (deviceItemType == null)
						continue;

					if (deviceItemType.Submodule || deviceItemType.Port)
						ret.Add(port);
				}
			}

			return ret;
		}
	}
}
