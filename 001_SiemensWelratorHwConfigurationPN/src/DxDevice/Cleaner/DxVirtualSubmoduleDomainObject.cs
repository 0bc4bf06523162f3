using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.DomainObject;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner
{
	/// <summary>
	/// Domain object of a virtual submodule.
	/// </summary>
	internal class DxVirtualSubmoduleDomainObject : IDxVirtualSubmoduleDomainObject, IDxDomainObjectRemovable
	{
		/// <summary>
		/// Virtual submodule core object.
		/// </summary>
		private readonly ICoreObject m_VirtualSubmodule;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="virtualSubmodule">Virtual submodule core object.</param>
		public DxVirtualSubmoduleDomainObject(ICoreObject virtualSubmodule)
		{
			// The submodule wrapper needs no factory or helper because it has no children to list.
			if (null == virtualSubmodule)
			{
				throw new ArgumentNullException("virtualSubmodule");
			}

			m_VirtualSubmodule = virtualSubmodule;
		}

		/// <summary>
		/// Deletes the virtual submodule.
		/// </summary>
		public void Delete()
		{
			// Deletes only the wrapped core object.
			m_VirtualSubmodule.Delete();
		}
	}
}
