using System;
using System.ComponentModel;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers
{
	/// <summary>
	/// Finds the HMI object behind an object of the user interface: the object itself, the object of
	/// its site (a screen item's component), or the one it serves; and what the object is (its device,
	/// proxy, state, events, validation, names).
	/// </summary>
	public static class HmiObjectHelper
	{
		public static IHmiObject IHmiObjectFromObject(this object source)
		{
			return IHmiObjectFromObject(source, false);
		}

		/// <summary>The HMI object behind the object (its base object where returnBase); null where there is none.</summary>
		public static IHmiObject IHmiObjectFromObject(object source, bool returnBase)
		{
			IHmiObject hmiObject = source as IHmiObject;
			if (hmiObject == null && source is IComponent component && component.Site is IUtahSite site)
			{
				hmiObject = site.HmiObject;
			}
			if (hmiObject == null && source is IServiceProvider provider && !(source is IContext))
			{
				hmiObject = provider.GetService(typeof(IHmiObject)) as IHmiObject;
			}
			return returnBase && hmiObject?.BaseHmiObject != null ? hmiObject.BaseHmiObject : hmiObject;
		}

		/// <summary>The base object of the HMI object behind the object; the object itself where there is none.</summary>
		public static IHmiObject BaseObjectFromObject(object source)
		{
			return IHmiObjectFromObject(source, true) ?? source as IHmiObject;
		}

		public static IHmiObject IHmiObjectProxyFromObject(object source)
		{
			return IHmiObjectFromObject(source)?.Proxy;
		}

		public static IHmiObjectEvents IHmiObjectEventsFromObject(this object source)
		{
			return IHmiObjectFromObject(source, true) as IHmiObjectEvents;
		}

		public static IPropertyValid IPropertyValidFromObject(object source)
		{
			return source as IPropertyValid ?? IHmiObjectFromObject(source, true) as IPropertyValid;
		}

		/// <summary>True where the HMI object behind the object is deleted or destroyed.</summary>
		public static bool IsDeletedHMIObject(this object source)
		{
			IHmiObjectState state = IHmiObjectFromObject(source, true) as IHmiObjectState;
			return state != null && (state.Deleted || state.Destroyed);
		}

		public static IHmiDevice IHmiDeviceFromHMIObject(IHmiObject hmiObject)
		{
			return (hmiObject?.Device?.BaseHmiObject ?? hmiObject?.Device) as IHmiDevice;
		}

		public static IHmiDeviceProxy IHmiDeviceProxyFromHMIObject(IHmiObject hmiObject)
		{
			return hmiObject?.Device as IHmiDeviceProxy;
		}

		public static IHmiDeviceProxy IHmiDeviceProxyFromObject(object source)
		{
			return IHmiDeviceProxyFromHMIObject(IHmiObjectFromObject(source));
		}

		/// <summary>The name shown for the object.</summary>
		public static string GetDisplayNameFromObject(object source)
		{
			IHmiObject hmiObject = IHmiObjectFromObject(source, true);
			return (hmiObject as IHmiObjectResources)?.GetDisplayName() ?? hmiObject?.Name ?? source?.ToString() ?? string.Empty;
		}

		/// <summary>The name of the type of the object (its manager's type name).</summary>
		public static string GetDisplayTypeFromObject(object source, IContext context)
		{
			IHmiObject hmiObject = IHmiObjectFromObject(source, true);
			if (hmiObject == null)
			{
				return source == null ? string.Empty : TypeDescriptor.GetClassName(source);
			}
			return (hmiObject.Manager as IHmiObjectManagerResources)?.HmiTypeName ?? hmiObject.HmiType.Name;
		}
	}
}
