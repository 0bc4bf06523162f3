using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	/// <summary>
	///     Helper wrapper interface for work with I-Device connector items
	/// </summary>
	public interface IPnIOSystemConnectors
	{
		/// <summary>
		///     Get IO System Connector Collection for IO System
		/// </summary>
		/// <param name="owner">Owner (IODevice) of IO System</param>
		/// <returns>I Device Connector Collection</returns>
		ICoreObjectCollection GetIOSystemConnectorCollection(ICoreObject owner);

		/// <summary>
		///     Add I-Device connector item
		/// </summary>
		/// <param name="ownerId">Owner (IODevice) id</param>
		/// <param name="connectorItem">The connector item for adding</param>
		void AddItem(ObjectId ownerId, ICoreObject connectorItem);

		/// <summary>
		///     Remove I-Device connector item
		/// </summary>
		/// <param name="ownerId">Owner (IODevice) id</param>
		/// <param name="connectorItem">The connector item for removing</param>
		void RemoveItem(ObjectId ownerId, ICoreObject connectorItem);
	}
}
