/*
 * Chooses which object stands for a virtual submodule transfer area. It returns the opposite
 * virtual submodule found through IDevice navigation, or falls back to the local transfer area
 * passed in. The navigator and the remote lookup are both resolved lazily on the first
 * SharedObject read.
 */
using JetBrains.Annotations;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Navigation;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness.Abstraction;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness
{
	internal class PisidVirtualSubmoduleEomHelper : IPisidVirtualSubmoduleEomHelper
	{
		private IIDeviceNavigation m_IDeviceNavigator;
		private ICoreObject m_RemoteTransferArea;

		private readonly ICoreObject m_LocalTransferArea;

		private IIDeviceNavigation IDeviceNavigator => m_IDeviceNavigator ?? (m_IDeviceNavigator = new IDeviceNavigation());
		/// <summary>
		/// A null result is not cached, so the navigation runs again on each read until a remote
		/// area is found.
		/// </summary>
		private ICoreObject RemoteTransferArea => m_RemoteTransferArea ?? (m_RemoteTransferArea = IDeviceNavigator.GetOppositeVirtualSubmodule(m_LocalTransferArea));

		internal PisidVirtualSubmoduleEomHelper([NotNull] ICoreObject localTransferArea)
		{
			m_LocalTransferArea = localTransferArea;
		}

		public ICoreObject SharedObject
		{
			get
			{
				return RemoteTransferArea ?? m_LocalTransferArea; //remote transfer area is needed for Openness data, but local transfer area should be taken for EOM assignment
			}
		}
	}
}
