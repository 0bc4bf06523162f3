using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>The HMI objects' part of the workbench's project tree.</summary>
	public interface ITreeHandler
	{
		/// <summary>The HMI object of the tree item (null where it is none).</summary>
		IHmiObject GetHmiObject(Guid item);

		/// <summary>The tree item of the folder the HMI object (e.g. a device) shows under.</summary>
		Guid GetFolderId(Guid hmiObjectId);

		/// <summary>Puts the HMI object of the tree item into the selection service.</summary>
		void UpdateSelectionService(Guid item);

		/// <summary>The node pool information of the HMI object's type.</summary>
		NodePoolInfo GetNodeInfo(IHmiObject hmiObject);

		/// <summary>Whether the tree item is an HMI object.</summary>
		bool IsUtahInstance(Guid item);

		/// <summary>Whether the tree item is a folder of HMI objects.</summary>
		bool IsUtahFolder(Guid item);
	}
}
