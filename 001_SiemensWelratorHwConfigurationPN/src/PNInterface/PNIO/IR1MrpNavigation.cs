using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	/// <summary>
	///     Interface for all R1 neccessary important navigations
	/// </summary>
	internal interface IR1MrpNavigation
	{
		/// <summary>
		///     Retrieves redundant pair headmodule (at NFN determinded by its interface submodule).
		/// </summary>
		/// <param name="controllerInterface">The interface.</param>
		ICoreObject GetRedundantPairIfSubmoduleOfController(ICoreObject controllerInterface);

		/// <summary>
		///     Retrieves redundant pair headmodule (at NFN determinded by its interface submodule).
		/// </summary>
		/// <param name="controllerInterface">The interface.</param>
		/// <returns>PLCs with their selected MRP domain</returns>
		ICoreObject[] GetRedundantPairIfSubmodulesOfController(ICoreObject controllerInterface);

		/// <summary>
		///     Gets the subnet.
		/// </summary>
		/// <param name="controllerInterface">The controller interface.</param>
		ICoreObject GetSubnet(ICoreObject controllerInterface);

		/// <summary>
		///     Gets the domain of interfaceconnected subnet.
		/// </summary>
		/// <param name="controllerInterface">The interface.</param>
		ICoreObject GetMrpDomain(ICoreObject controllerInterface);

		/// <summary>
		///     Determines whether [is MRP domain name different on PLCs] [the specified interface].
		/// </summary>
		/// <param name="controllerInterfaceSubmodule">Interface Submodul of a redundant PLC pair</param>
		/// <returns>True if PLCs have two different MRP domain names</returns>
		bool IsMRPDomainNameDifferentOnPLCs(ICoreObject controllerInterfaceSubmodule);

		/// <summary>
		///     Determines whether [is r1 io device assigned to cpu] [the specified interface].
		/// </summary>
		/// <param name="controllerInterfaceSubmodule">The interface.</param>
		bool IsR1IODeviceAssignedToCPU(ICoreObject controllerInterfaceSubmodule);

		/// <summary>
		///     Determines whether [is leading redundant interface] [the specified interface].
		/// </summary>
		/// <param name="interfaceSubmodule">The interface.</param>
		/// <param name="partnerInterface">partner interface.</param>
		/// <returns>
		///     <c>True</c> if [is leading redundant interface] [the specified interface]; otherwise, <c>false</c>.
		/// </returns>
		bool IsLeadingRedundantInterface(ICoreObject interfaceSubmodule, out ICoreObject partnerInterface);

		/// <summary>
		///     Gets the master PLC headmodule.
		/// </summary>
		/// <param name="interfaceSubmodule">The interface submodule.</param>
		/// <returns>Submodule of master PLC</returns>
		ICoreObject GetMasterPlcHeadmodule(ICoreObject interfaceSubmodule);

		/// <summary>
		///     Gets the master PLC interface.
		/// </summary>
		/// <param name="interfaceSubmodule">The interface submodule.</param>
		/// <returns>Interface of master PLC</returns>
		ICoreObject GetMasterPlcInterface(ICoreObject interfaceSubmodule);

		/// <summary>
		///     Gets the partner redundant plc of a plc.
		/// </summary>
		/// <param name="headModule">The CPU head Module .</param>
		/// <returns>Submodul of partner PLC</returns>
		ICoreObject GetRedundantPartnerHeadmodule(ICoreObject headModule);

		/// <summary>
		///     Gets the headmodule (or representative).
		/// </summary>
		/// <param name="interfaceSubmodule">The interface submodule.</param>
		ICoreObject GetHeadmodule(ICoreObject interfaceSubmodule);

		/// <summary>
		///     Retrieves station of a device item
		/// </summary>
		/// <param name="deviceItem">The device item</param>
		/// <returns>A ICoreObject, typically of type URType_Station</returns>
		ICoreObject GetStation(ICoreObject deviceItem);

		/// <summary>
		///     Checks whether interface submodule is assigned to leading CPU.
		/// </summary>
		/// <param name="controllerInterfaceSubmodule">Interface submodule to check for.</param>
		/// <returns>True in case interface submodule is assigned to leading CPU, false otherwise.</returns>
		bool IsLeadingCPU(ICoreObject controllerInterfaceSubmodule);

		/// <summary>
		///     Whether PLC head modules are assigned to the same subnet.
		/// </summary>
		/// <returns>
		///     True - PLC head modules are on the same subnet, False - otherwise.
		/// </returns>
		bool ArePlcHeadsOnSameSubnet(ICoreObject controllerInterface, ICoreObject redundantInterface);

		/// <summary>
		/// Try to find the redundant interface 
		/// </summary>
		/// <param name="deviceInterface">the interface</param>
		ICoreObject GetRedundantPairIfSubmoduleOfDeviceInterace(ICoreObject deviceInterface);
	}
}
