/*
 * Picks a property adapter by exact name, building a new adapter object from the stored CPU
 * configuration and roles and returning the property adapter it gives for that same name. The
 * constructor stores the three dependencies once, and each call builds a fresh object.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic
{
	internal class NewSystemPagesAdapterFactory : INewSystemPagesAdapterFactory
	{
		/// <summary>
		/// Throws ArgumentNullException for any null argument, checking the CPU first, so the
		/// fields are never null in later calls.
		/// </summary>
		internal NewSystemPagesAdapterFactory(INewSystemPagesRole newSystemPagesRole, IDefaultWebPagesRole defaultWebPagesRole, IConfigBase cpu)
		{
			m_Cpu = (cpu ?? throw new ArgumentNullException(nameof(cpu)));
			m_NewSystemPagesRole = (newSystemPagesRole ?? throw new ArgumentNullException(nameof(newSystemPagesRole)));
			m_DefaultWebPagesRole = (defaultWebPagesRole ?? throw new ArgumentNullException(nameof(defaultWebPagesRole)));
		}

		IPropertyAdapter INewSystemPagesAdapterFactory.CreatePropertyAdapter(string propertyAdapterName)
		{
			// Comparison is exact and case-sensitive; any other name, including null, falls
			// through every check and returns null.
			if (!(propertyAdapterName == "EnableSystemWebPages"))
			{
				if (!(propertyAdapterName == "AddressNewSystemPages"))
				{
					if (!(propertyAdapterName == "OnlineVersionNewSystemPages"))
					{
						if (propertyAdapterName == "DefaultWebApplication")
						{
							// Only this branch uses the default-web-pages role, and it passes the
							// CPU's core object rather than the CPU itself.
							return new DefaultWebPages.DomainLogic.BLPropertyAdapter.DefaultWebApplicationPropertyAdapter(m_DefaultWebPagesRole, m_NewSystemPagesRole, m_Cpu.ConfigObject.CoreObject, Telemetry.WebserverSettingsEventSource.Logger).GetPropertyAdapter(propertyAdapterName);
						}
						return null;
					}
					return new BLPropertyAdapter.OnlineFirmwareVersionPropertyAdapter(m_NewSystemPagesRole, m_Cpu).GetPropertyAdapter(propertyAdapterName);
				}
				return new BLPropertyAdapter.AddressNewSystemPagesPropertyAdapter(m_NewSystemPagesRole, m_Cpu).GetPropertyAdapter(propertyAdapterName);
			}
			return new BLPropertyAdapter.EnableSystemWebPagesPropertyAdapter(m_NewSystemPagesRole, m_Cpu, Telemetry.WebserverSettingsEventSource.Logger).GetPropertyAdapter(propertyAdapterName);
		}

		private readonly IConfigBase m_Cpu;

		private readonly INewSystemPagesRole m_NewSystemPagesRole;

		private readonly IDefaultWebPagesRole m_DefaultWebPagesRole;
	}
}
