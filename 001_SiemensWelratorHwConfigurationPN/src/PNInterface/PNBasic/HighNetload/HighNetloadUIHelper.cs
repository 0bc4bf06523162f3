using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic.HighNetload
{
	/// <summary>
	///     The "keep AR at error" (PnIoKeepARAtError) check box of a PROFINET interface, which keeps the
	///     communication up during high network load
	/// </summary>
	internal class HighNetloadUIHelper : IHighNetloadUIHelper
	{
		private const string s_PnIoKeepARAtError = "PnIoKeepARAtError";

		public object GetHandlerPnIoKeepARAtErrorCheckBox(PropertyAdapterBase adapter)
		{
			return adapter.CoreObject.GetConfigObject().AttributeAccess.GetAnyAttribute<bool>(s_PnIoKeepARAtError, new AttributeAccessCode(), false);
		}

		public void SetHandlerPnIoKeepARAtErrorCheckBox(PropertyAdapterBase adapter, object propertyValue)
		{
			adapter.CoreObject.GetConfigObject().AttributeAccess.SetAnyAttribute<bool>(s_PnIoKeepARAtError, (bool)propertyValue);
		}

		public bool IsPnIoKeepARAtErrorCheckBoxEnabled(bool hasIoSystem)
		{
			// Keeping the AR is a setting of the IO controller: it can be changed only where an IO system is configured.
			return hasIoSystem;
		}
	}
}
