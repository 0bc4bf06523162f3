using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	/// <summary>
	///     MRP related data transfer object
	/// </summary>
	public interface IMrpDto
	{
		/// <summary>
		///     Gets a value indicating whether MRP domain names are allowed to differ between R1 PLCs or must be identical
		///     <c>True</c> if MRP domains names are allowed to differ;
		///     <c>false<c /> otherwise
		/// </summary>
		bool DifferentDomainsSupported { get; }

		/// <summary>
		///     Gets the plc MRP role.
		/// </summary>
		PnMrpRole PlcMrpRole { get; }

		/// <summary>
		///     Gets the controller interface.
		/// </summary>
		ICoreObject ControllerInterface { get; }

		/// <summary>
		///     Gets the redundant interface (if available null otherwise).
		/// </summary>
		ICoreObject RedundantInterface { get; }
	}
}
