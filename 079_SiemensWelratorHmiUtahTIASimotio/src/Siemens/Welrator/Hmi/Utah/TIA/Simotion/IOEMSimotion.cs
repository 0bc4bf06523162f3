using System;
using System.Globalization;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// The snap-in as the motion link's parts see it: the workbench host, its project and objects, and
	/// the selection and language of its project navigator.
	/// </summary>
	public interface IOEMSimotion
	{
		/// <summary>The workbench that hosts the snap-in.</summary>
		MCOEMWorkbenchLib.IMCOEM_SnapInHost OEMSnapInHost { get; }

		/// <summary>The workbench's install face (object types the snap-in is responsible for).</summary>
		MCOEMWorkbenchLib.IMCOEM_SnapInHostInstall OEMSnapInHostInstall { get; }

		/// <summary>The workbench project (a COM pointer).</summary>
		object ProjectPtr { get; }

		CultureInfo CurrentSimotionLanguage { get; }

		bool HasProjectNavigatorFocus { get; }

		/// <summary>The ids of the workbench objects of one kind (e.g. 2 technology objects, 3 S7 devices, 5 programs).</summary>
		Guid[] GetBasisESInstances(uint kind);

		string GetObjectName(Guid id);

		/// <summary>The id of the workbench type of the object.</summary>
		Guid GetTypeId(Guid objectId);

		/// <summary>The workbench's description of the type (empty for an unknown type).</summary>
		BasisESTypeInfo GetBasisESTypeInfo(Guid typeId);

		/// <summary>The workbench's descriptions of the types of one kind (as GetBasisESInstances counts them).</summary>
		BasisESTypeInfo[] GetBasisESTypeInfos(uint kind);

		MCOEMBasisESLib.S7OD GetS7OD(Guid id);

		/// <summary>The project and the manager of the object selected in the project navigator.</summary>
		void GetSelectedObjectRaw(out Guid projectId, out Guid managerId);

		/// <summary>The workbench project's dirty mark (1 when the HMI project needs saving).</summary>
		int Dirty { get; set; }

		/// <summary>
		/// Registers a tree node type with the workbench: its parent type, its enhanced HMI type, its
		/// closed and open icons, its overlay icons (null for none), the node flags and whether it
		/// is a device folder.
		/// </summary>
		void SetTypeResponsibility(Guid typeId, Guid parentTypeId, string enhancedHmiType,
			System.Drawing.Icon closedIcon, System.Drawing.Icon openIcon,
			System.Drawing.Icon overlayIcon, System.Drawing.Icon openOverlayIcon,
			uint flags, bool isDeviceFolder);
	}
}
