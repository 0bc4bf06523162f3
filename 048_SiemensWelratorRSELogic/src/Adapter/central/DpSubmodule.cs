/*
 * DNN module adapter that keeps the central module behaviour but reads its PROFIBUS address
 * directly from the node data instead of the inherited lookup.
 */
using System;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;

namespace Siemens.Welrator.RSE.Logic.Adapter.central
{
	/// <summary>
	/// DNN-Modul für ET200X.
	/// DNNID 2350
	/// </summary>
	public class DpSubmodule : CentralDnnModule
	{
		#region Constructors

		public DpSubmodule(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, System.IServiceProvider serviceProvider)
			: base(adapterType, station, nodeBaseInfo, container, serviceProvider)
		{
			if (container == null)
			{
				throw new ArgumentNullException("container");
			}
		}

		#endregion

		#region Overrides of DnnModule

		public override int GetProfibusAddress()
		{
			// Stays -1 when ComponentInfo or its NodeBase is null; otherwise it is
			// NodeBase.PBPhysicalAddress unchanged.
			int profibusAddress = -1;
			if ((ComponentInfo != null) && (ComponentInfo.NodeBase != null))
			{
				profibusAddress = ComponentInfo.NodeBase.PBPhysicalAddress;
			}
			return profibusAddress;
		}

		#endregion
	}
}
