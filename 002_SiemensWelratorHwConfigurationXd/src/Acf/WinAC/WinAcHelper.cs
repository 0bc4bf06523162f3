using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.Itf;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.WinAC
{
	internal static class WinAcHelper
	{
		private const string c_ChildObject = "ChildObj";

		/// <summary>
		/// Connect the node to a subnet
		/// 
		/// With this it is possible to connect a new node to a subnet 
		/// and to check whether the node can be connected to the subnet
		/// </summary>
		/// <param name="node">the node</param>
		/// <param name="subnet">the subnet</param>
		/// <param name="checkOnly">false, the node is connected, true, no connect is done</param>
		/// <returns>true successful</returns>
		internal static bool ConnectToSubnet(IConfigObject node, IConfigObject subnet, bool checkOnly, IHwcnBasicsFacade hwcnBasicsFacade)
		{
			// Any null input gives false without calling anything, the same result as a refused
			// connection.
			if (node == null || subnet == null || hwcnBasicsFacade == null)
				return false;

			IMethodData connectToSubnetMethod = hwcnBasicsFacade.CreateMethodData();
			connectToSubnetMethod.Name = "ConnectToSubnet";
			connectToSubnetMethod.Arguments["Source"] = subnet;
			connectToSubnetMethod.Arguments["Check"] = checkOnly;
			// Node type switching is always allowed, in both check and connect mode.
			connectToSubnetMethod.Arguments["AllowNodeTypeSwitch"] = true;
			node.BaseActions.CallMethod(connectToSubnetMethod); // call method

			// The cast assumes the method always sets a bool return value; a null or non-bool
			// value throws here.
			bool returnValue = (bool)connectToSubnetMethod.ReturnValue;

			return returnValue;
		}

		/// <summary>
		/// Exchange a modulo with another
		/// </summary>
		/// <param name="data">data with ChildOne is the modul to exchange</param>
		/// <param name="hwcnBasicsFacade"> pass the hwcn</param>
		internal static void GenericMethodExchangeSubmodules(IMethodData data, IHwcnBasicsFacade hwcnBasicsFacade)
		{
			if (data == null || hwcnBasicsFacade == null)
				return;

			// A missing or null ChildObj argument leaves the method without changing
			// data.ReturnValue.
			IConfigObject oldModul = data.Arguments[c_ChildObject] != null ? (IConfigObject)data.Arguments[c_ChildObject] : null;
			if (oldModul == null)
				return;

			IActionManager exchangeActionManager = hwcnBasicsFacade.CreateExchangeActionManager();
			IExchangeActionData exchangeActionData = hwcnBasicsFacade.CreateExchangeActionData();
			exchangeActionData.Init(hwcnBasicsFacade.FeedbackService.DefaultContext);
			exchangeActionData.AddItemToDelete(oldModul.ConfigObject);
			exchangeActionManager.Execute(exchangeActionData); //run exchange

			//modifie return value, so it is possible to exchange again
			data.ReturnValue = (int)exchangeActionData.ReturnCode <= 1;
		}

		/// <summary>
		/// Get all nodes of a device
		/// </summary>
		/// <param name="device"></param>
		/// <returns></returns>
		internal static IConfigObjectCollection GetNodes(IConfigObject device)
		{
			// Null device gives null, while a device without nodes gives an empty collection.
			if (device == null)
				return null;

			Siemens.Automation.ObjectFrame.Meta.RelationId itfRelations = NodeData.InRelations.DeviceItemNodes;
			IConfigObjectCollection nodes = device.LinkAccess.GetLinkedObjects((int)itfRelations, null);
			// When the device holds no nodes itself, its direct children are searched.
			if (nodes.Count == 0)
			{
				// try 2nd stage - all children having a device item node
				IConfigObjectCollection nodeHolders = device.LinkAccess.GetLinkedObjects((int)NodeData.InRelations.Children, null);

				foreach (IConfigObject nodeHolder in nodeHolders)
				{
					// Only the first child that has device item nodes is used; nodes of later
					// children are not collected. If no child has any, the last empty result (or
					// the original empty collection) is returned.
					nodes = nodeHolder.LinkAccess.GetLinkedObjects((int)itfRelations, null);
					if (nodes.Count > 0)
						break;
				}
			}

			return nodes;
		}
	}
}
