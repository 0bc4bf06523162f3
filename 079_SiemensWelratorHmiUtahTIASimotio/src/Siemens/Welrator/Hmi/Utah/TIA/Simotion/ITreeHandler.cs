using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>The HMI objects' part of the workbench's project tree.</summary>
	public interface ITreeHandler
	{
		/// <summary>The HMI object of the tree item (null where it is none).</summary>
		IHmiObject GetHmiObject(Guid item);

		/// <summary>The tree item of the folder the HMI object (e.g. a device) shows under.</summary>
		Guid GetFolderId(Guid hmiObjectId);
	}
}
