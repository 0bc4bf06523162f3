/*
 * Exposes the GUI language, read as a culture name from the settings service, and the editing
 * cultures held by the culture manager. Init must run first to fetch both from the service
 * provider; after Dispose every getter throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;

namespace Siemens.Welrator.Rse.Logic.Services
{
	public class RseSettingsService : IRseSettingsService, IDisposable
	{
		private ISettingsService m_SettingsService;

		private ICultureManager m_cultureManager;

		private bool m_IsDisposed;

		/// <summary>
		/// Stores whatever the provider returns. If the provider lacks either service, that field
		/// stays null and the getters that use it throw NullReferenceException.
		/// </summary>
		public void Init(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}
			m_SettingsService = (ISettingsService)serviceProvider.GetService(typeof(ISettingsService));
			m_cultureManager = (ICultureManager)serviceProvider.GetService(typeof(ICultureManager));
		}

		public CultureInfo GetGUILanguage()
		{
			if (m_IsDisposed)
			{
				throw new InvalidOperationException("Object allready disposed.");
			}
			// CultureInfo.GetCultureInfo throws CultureNotFoundException for an unknown name and
			// ArgumentNullException if the setting is null.
			return CultureInfo.GetCultureInfo(m_SettingsService.GetValue<string>("_PREDEFINED/LANGUAGE/CURRENT_GUI_LANGUAGE"));
		}

		public CultureInfo GetEditingLanguage()
		{
			if (m_IsDisposed)
			{
				throw new InvalidOperationException("Object allready disposed.");
			}
			return m_cultureManager.EditingCulture;
		}

		public IList<CultureInfo> GetAllEditingLanguages()
		{
			if (m_IsDisposed)
			{
				throw new InvalidOperationException("Object allready disposed.");
			}
			return m_cultureManager.GetUsedCultures();
		}

		public ICultureManager GetCultureManager()
		{
			if (m_IsDisposed)
			{
				throw new InvalidOperationException("Object already disposed.");
			}
			return m_cultureManager;
		}

		public void Dispose()
		{
			Dispose(userTriggered: true);
			GC.SuppressFinalize(this);
		}

		~RseSettingsService()
		{
			Dispose(userTriggered: false);
		}

		/// <summary>
		/// Only sets the flag; neither the settings service nor the culture manager is released.
		/// </summary>
		protected virtual void Dispose(bool userTriggered)
		{
			if (!m_IsDisposed)
			{
				m_IsDisposed = true;
			}
		}
	}
}
