using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.CatalogData;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics
{
	/// <summary>
	/// Helper class for SDB generation.
	/// </summary>
	internal class PnDxGeneratorHelper
	{
		private IAcfPnDxSdbStrategyDevice m_SdbStrategy;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="sdbStrategy">SDB strategy.</param>
		internal PnDxGeneratorHelper(IAcfPnDxSdbStrategyDevice sdbStrategy)
		{
			if (null == sdbStrategy)
			{
				throw new ArgumentNullException("sdbStrategy");
			}
			m_SdbStrategy = sdbStrategy;
		}

		/// <summary>
		/// Gets the configuration slot data.
		/// </summary>
		/// <param name="module">Module to get data for.</param>
		/// <param name="api">API to get data for.</param>
		/// <returns>Configuration slot data.</returns>
		public ARConfigSlotStruct GetConfigurationSlotData(object module, long api)
		{
			// Only the module is checked; the strategy was already checked in the constructor.
			if (null == module)
			{
				throw new ArgumentNullException("module");
			}

			ARConfigSlotStruct configSlot = new ARConfigSlotStruct();
			// 0x0100 encodes version 1.0, with the major version in the high byte.
			configSlot.SubmoduleDataBlockVersion = 0x0100; // 1.0
			configSlot.SlotNumber = m_SdbStrategy.GetSlotNumber(module);
			configSlot.ModuleIdentNr = m_SdbStrategy.GetIdentNumber(module);

			var submodules = m_SdbStrategy.GetSubmodules(module);
			foreach (object submodule in submodules)
			{
				int subslotNumber;
				byte[] configData = m_SdbStrategy.GetConfigurationSubslotData(module, submodule, api, out subslotNumber);

				// 1.3.2: add submodule to structure
				configSlot.AddSubmodule(configData);

				// 1.3.3: Determine subslot with maximum number
				var configBase = submodule as IConfigBase;
				// A submodule that is not an IConfigBase still counts toward the maximum. An
				// IConfigBase counts only when its IoType attribute is nonzero, and a missing
				// attribute defaults to 0, so it is skipped.
				if ((configBase == null) || (configBase.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0) != 0))
				{
					// MaxSubmoduleNr keeps the highest subslot seen. For example, subslots 1, 3
					// and 2 leave it at 3.
					if (subslotNumber > configSlot.MaxSubmoduleNr)
					{
						configSlot.MaxSubmoduleNr = subslotNumber;
					}
				}

			}

			return configSlot;
		}
	}
}
