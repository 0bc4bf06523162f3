using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ConsistencyChecks
{
	// Summary:
	//     Interface for helpers providing shared logic for shared device consistency
	//     checks
	internal interface ISharedIDeviceConsistencyChecksHelper
	{
		// Summary:
		//     Returns ISharedIDevice business logic for the project variant of the passed
		//     interface submodule.
		//
		// Parameters:
		//   interfaceSubmodule:
		//     Project variant of an interface submodule.
		//
		// Returns:
		//     ISharedIDevice business logic.
		IInterfaceSubmoduleSID FromInterfaceSubmodule(IConfigBase interfaceSubmodule);

		// Summary:
		//     Returns shared access info interface of a shared device.
		//
		// Parameters:
		//   deviceItem:
		//     Shared device item
		//
		// Returns:
		//     Shared access info interface if the item is a shared device item or null.
		ISharedAccessInfo GetSharedAccessInfo(IDomainObjectSID deviceItem);

		// Summary:
		//     Returns a collection of all IO device connector assigned to a central object
		//     or a module representative object.
		//
		// Parameters:
		//   deviceItem:
		//     A central object or a module representative object.
		//
		// Returns:
		//     IO device connector or empty if deviceItem is null.
		IList<ICoreObject> GetAssignedConnectors(ICoreObject deviceItem);

		// Summary:
		//     Returns the synchronized assignment of a virtual submodule.
		//
		// Parameters:
		//   virtualSubmodule:
		//     A virtual submodule.
		//
		// Returns:
		//     Synchronized assignment of a virtual submodule.
		SharedAccessResult GetSynchronizedAssignment(IVirtualSubmoduleSID virtualSubmodule);

		// Summary:
		//     Returns the integrated assignment of a proxy submodule retrieved from the
		//     subordinated device controller of another ICoreObject.
		//
		// Parameters:
		//   sharedObject:
		//     An ICoreObject.
		//
		// Returns:
		//     Integrated assignment of a proxy submodule or SharedAccessResult.NoAccess
		//     if no device controller exists.
		SharedAccessResult GetAccessIntegrated(ICoreObject sharedObject);

		// Summary:
		//     Returns an ILocationNavigator with users project data.
		//
		// Parameters:
		//   targetObject:
		//     The error location.
		//
		//   sectionName:
		//     Name of the editor.
		//
		//   detailInfo:
		//     An optional string to select a specified tab in the editor.
		//
		// Returns:
		//     The ILocationNavigator
		ILocationNavigator GetLocationNavigator(IConfigBase targetObject, string sectionName, string detailInfo);

		// Summary:
		//     Returns parameters to log an error or a warning in the feedback cell.
		//
		// Parameters:
		//   locationNavigator:
		//     The location navigator to navigate to the error location.
		//
		// Returns:
		//     MessageCellParameters to log errors and warnings in user projects
		MessageCellParameters MessageCellParameters(ILocationNavigator locationNavigator);

		// Summary:
		//     Returns parameters to log an error or a warning in the feedback cell.
		//
		// Parameters:
		//   locationNavigator:
		//     The location navigator to navigate to the error location.
		//
		//   errorParameters:
		//     The parameters for the error localization, use null if the localization does
		//     not contain any parameter.
		//
		// Returns:
		//     MessageCellParameters to log errors and warnings in user projects
		MessageCellParameters MessageCellParameters(ILocationNavigator locationNavigator, object[] errorParameters);
	}
}
