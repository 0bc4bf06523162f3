using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	/// <summary>
	///     Interface for all R1 neccessary acces to attributes
	/// </summary>
	internal interface IR1MrpAttributeUtility
	{
		/// <summary>
		///     Gets the type of the node.
		/// </summary>
		/// <param name="node">The node.</param>
		int GetNodeType(ICoreObject node);

		/// <summary>
		///     Gets the type of the PN domain.
		/// </summary>
		/// <param name="domain">The domain.</param>
		byte GetPnDomainType(ICoreObject domain);

		/// <summary>
		///     Gets the name of the PN domain.
		/// </summary>
		/// <param name="domain">The domain.</param>
		string GetPnDomainName(ICoreObject domain);

		/// <summary>
		///     Checks the feature/attribute PnIoIRMrpWithDifferentDomainsSupported of the interface
		/// </summary>
		/// <param name="controllerInterface">The controller interface</param>
		bool DifferentDomainsSupported(ICoreObject controllerInterface);

		/// <summary>
		///     Gets the MRP role.
		/// </summary>
		/// <param name="interfaceSubmodule">The interface submodule.</param>
		uint GetMRPRole(ICoreObject interfaceSubmodule);

		/// <summary>
		///     Gets the CPUs name (Headmodule/Controllerinterface).
		/// </summary>
		/// <param name="controllerInterface">Controller interface.</param>
		string GetPlcName(ICoreObject controllerInterface);

		/// <summary>
		///     Check whether an interface has the pntypedefines pnRt_class3.
		/// </summary>
		/// <param name="controllerInterfaceSubmodule">The interface.</param>
		bool IsR1Supported(ICoreObject controllerInterfaceSubmodule);

		/// <summary>
		///     Gets the name of core object
		/// </summary>
		/// <param name="coreObject">Core Object</param>
		string GetCoreObjectName(ICoreObject coreObject);
	}
}
