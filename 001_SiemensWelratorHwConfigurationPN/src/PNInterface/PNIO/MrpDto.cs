using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	/// <summary>
	///     The MRP data of a controller interface and its redundant partner, read once when the object is made
	/// </summary>
	internal class MrpDto : IMrpDto
	{
		public MrpDto(ICoreObject controllerInterface, IR1MrpAttributeUtility attributeUtility, IR1MrpNavigation navigation)
		{
			ControllerInterface = controllerInterface ?? throw new ArgumentNullException(nameof(controllerInterface));
			DifferentDomainsSupported = attributeUtility.DifferentDomainsSupported(controllerInterface);
			PlcMrpRole = (PnMrpRole)attributeUtility.GetMRPRole(controllerInterface);
			RedundantInterface = navigation.GetRedundantPairIfSubmoduleOfController(controllerInterface);
		}

		public bool DifferentDomainsSupported { get; }

		public PnMrpRole PlcMrpRole { get; }

		public ICoreObject ControllerInterface { get; }

		public ICoreObject RedundantInterface { get; }
	}
}
