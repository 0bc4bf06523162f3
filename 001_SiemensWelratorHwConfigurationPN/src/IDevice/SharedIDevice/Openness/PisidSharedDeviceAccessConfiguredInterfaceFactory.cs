/*
 * Exposes a boolean "shared device access configured" property for objects that pass an interface
 * relevance check. Reading maps the object's integrated shared access to true only for Shared.
 * Writing converts the boolean to Shared or NotShared and stores it through the shared device
 * utility facade, keeping the connector the object is already assigned to.
 */
using JetBrains.Annotations;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Meta.Attributes;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Facades;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness.Abstraction;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Openness;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness
{
	internal class PisidSharedDeviceAccessConfiguredInterfaceFactory : PisdSharedDeviceAccessConfiguredFactory
	{

		private SharedDeviceUtilityFacade SharedDeviceUtility { get; }
		private IPisidRelevanceChecker PisidRelevanceChecker { get; }

		internal PisidSharedDeviceAccessConfiguredInterfaceFactory([NotNull] ICoreObject sharedObject, IPisidRelevanceChecker relevanceChecker = null) : base(sharedObject)
		{
			// By default, only PN interface submodules with decentral PDev parametrization
			// qualify.
			PisidRelevanceChecker =  relevanceChecker ?? new PisidRelevanceCheckerForInterface();
			SharedDeviceUtility = new SharedDeviceUtilityFacade();
		}

		public override bool IsRelevant()
		{
			return PisidRelevanceChecker.IsRelevant(SharedObject);
		}

		protected override IPropertyAdapter CreateSharedDeviceAccessPropertyAdapter()
		{
			var connectorOjb = SharedObject.GetConfigObject();
			// This builds a bool-typed adapter whose getter and setter are GetProperty and
			// SetProperty below.
			return CreatePropertyAdapter(SharedObject, 
				SharedObject.GetConfigObject(), 
				SharedDeviceAccessConfigured, 
				typeof(bool), 
				GetProperty, 
				SetProperty, 
				false, 
				s_PropertyPriority, 
				true, 
				null,
				null,
				true
				);
		}

		private object GetProperty(PropertyAdapterBase adapter)
		{
			SharedAccessResult sharedAccessResult = SharedDeviceUtility.GetAccessIntegrated(SharedObject);
			return ConvertSharedIoAssignmentToBool(sharedAccessResult.AssignmentValue);
		}

		private void SetProperty(PropertyAdapterBase adapter, object propertyValue)
		{
			// This is read first so the existing assigned IO device connector ID is passed back
			// unchanged; only the assignment itself is replaced.
			SharedAccessResult existingSharedAccessResult = SharedDeviceUtility.GetAccessIntegrated(SharedObject);

			// The cast throws if the value is not a boxed bool.
			bool sharedDeviceAccess = (bool)propertyValue;
			SharedDeviceUtility.SetAccessIntegrated(SharedObject,
				ConvertBoolToSharedIoAssignment(sharedDeviceAccess), 
				false, 
				true, 
				SharedObject.LoadHwcnBasicsFacadeDlc(),
				existingSharedAccessResult.AssignedIODeviceConnectorId);
		}
    
		private SharedIoAssignment ConvertBoolToSharedIoAssignment(bool value)
		{
			return value ? SharedIoAssignment.Shared : SharedIoAssignment.NotShared;
		}

		private bool ConvertSharedIoAssignmentToBool(SharedIoAssignment value)
		{
			// Every value other than Shared reads as false.
			return value == SharedIoAssignment.Shared;
		}
	}
}
