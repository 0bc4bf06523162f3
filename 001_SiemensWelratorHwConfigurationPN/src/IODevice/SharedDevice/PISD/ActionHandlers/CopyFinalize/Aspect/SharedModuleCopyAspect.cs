using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ActionHandlers.CopyFinalize.Aspects;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.ActionHandlers.CopyFinalize.Aspect
{
	/// <summary>
	/// Provides access to shared-IO-device attributes, with CopyFinalize-specific defaults
	/// </summary>
	internal class SharedModuleCopyAspect : ISharedModuleCopyAspect
	{
		/// <summary>
		/// Represents the module
		/// </summary>
		private readonly ICoreObject m_Module;

		/// <summary>
		/// Gets or sets shared-I/O-device attribute
		/// </summary>
		public SharedAccessResult SharedAccessor
		{
			get
			{
				// Reads the current assignment from the module on every access; nothing is cached,
				// so the value reflects changes made through the setter or elsewhere.
				return SharedDeviceUtility.GetAccessIntegrated(m_Module);
			}
			set
			{
				// Without a facade the assignment cannot be written, so the setter silently does
				// nothing instead of throwing.
				var hwcnBasicsFacade = m_Module.LoadHwcnBasicsFacadeDlc();
				if (hwcnBasicsFacade == null) return;

				// Both flags are passed as false for copy-finalize; the value's assignment and
				// connector id are written together so they cannot drift apart.
				SharedDeviceUtility.SetAccessIntegrated(m_Module, value.AssignmentValue, false, false, hwcnBasicsFacade, value.AssignedIODeviceConnectorId);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SharedModuleCopyAspect"/> class
		/// </summary>
		/// <param name="module">Module</param>
		/// <exception cref="ArgumentNullException">Thrown when module is null</exception>
		public SharedModuleCopyAspect(ICoreObject module)
		{
			// Failing here keeps every property from dereferencing a null module later.
			if (module == null)
			{
				throw new ArgumentNullException(nameof(module));
			}

			m_Module = module;
		}
	}
}
