/*
 * Adapts a DP master submodule whose address and IO system come from its single child master
 * system, if it has one. With one child it reports its DnnId with input addressing, with none it
 * uses the base address, and with more it throws. Diagnostics are off, no message types are mapped
 * and no subcomponents are accepted.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;

namespace Siemens.Welrator.RSE.Logic.Adapter.central
{
	/// <summary>
	/// DNNID 2315
	/// </summary>
	public class DpMasterSubmodule : DpMaster
	{
		#region Constructors

        public DpMasterSubmodule(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, System.IServiceProvider serviceProvider)
			: base(adapterType, station, nodeBaseInfo, container, serviceProvider)
		{
			// Checked only after the base constructor has run with the same argument.
			if (container == null)
			{
				throw new ArgumentNullException("container");
			}
		}

		#endregion

		#region Overrides of BaseModule

		public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
		{
			// One child gives DnnId with Inputs, zero children defer to the base, and two or more
			// throw RseException.
			if (ComponentInfo.Children.Count == 1)
			{
				return new ComponentInfoBaseGetAddressReturnValue(DnnId, AddressType.Inputs);
			}
			if (ComponentInfo.Children.Count == 0)
			{
				return base.GetAddressInfo();
			}
			throw new Siemens.Welrator.Rse.Interfaces.Exceptions.RseException("More than one Mastersystem. This is unexpected.");
		}

		public override bool SupportsDiagnostic()
		{
			// Always false, whatever the node info says.
			return false;
		}

		internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
		{
			get 
			{
                // Returns a fresh empty dictionary each time, so no alarm categories are offered.
                return new Dictionary<MessageBandType, AlarmCategoryTypeId>();
			}
		}

		#endregion

		#region Overrides of Component

		public override int GetConnectedIoSystemId(bool redundant)
		{
			int systemId = -1;
			// Only a single child can supply a system id; the redundant flag is passed through
			// unchanged to that child's component.
			if (ComponentInfo.Children.Count == 1)
			{
				if (ComponentInfo.Children[0].AssociatedComponent != null)
				{
					systemId = ComponentInfo.Children[0].AssociatedComponent.GetSystemId(redundant);
				}
				else
				{
					// kann DNN70 sein
					systemId = -1;
				}
			}
			else
			{
				// da kann DNN70 sein
				systemId = -1;
			}

			return systemId;
		}

		#endregion

		#region Overrides of Component

		public override bool IsValidSubComponent(INodeBaseInfo componentInfo)
		{
			// Always false, so no child node is accepted as a subcomponent.
			return false;
		}
		#endregion
	}
}
