/*
 * Supplies a base alarm template whose settings all come from a defaults object given at
 * construction: priority, acknowledgement group, display class, acknowledgement and report flags
 * are read through from it, and their setters drop the value. Texts come from a resource table
 * keyed by the defaults id plus a suffix, with placeholders swapped for internal names and escaped
 * line breaks turned into real ones. The alarm class is not stored but picked on each read from
 * the project's alarm classes by matching the acknowledgement flag, with alarm services fetched
 * lazily from the service provider. GetService hands out a property container only when a settings
 * proxy was passed in. Explicit disposal calls the DisableEvents hook, which subclasses can
 * override.
 */
using System;
using System.Globalization;
using System.Text;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ProjectManager.ProjectData;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.AlarmServices.Constants;
using Siemens.Welrator.AlarmServices.Interfaces;
using Siemens.Welrator.AlarmServices.Interfaces.TextStore;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.AlarmServices.Interfaces.Alarm;
using Siemens.Welrator.Rse.Logic.Services.AlarmServices.TextStore;
using Siemens.Automation.UserManagement.BL;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Logic.DataBinding.Containers;

namespace Siemens.Welrator.Rse.Logic
{
	public abstract class AlarmSendAndAcknowledgeTemplate : IAlarmDataTemplate, IServiceProvider, IDisposable
	{
		#region Fields

        /// <summary>
        /// Not readonly because the Defaults setter replaces it; every read-through property
        /// dereferences it without a null check, so setting Defaults to null makes those getters
        /// throw.
        /// </summary>
        private IAlarmDataTemplateDefaults m_AlarmTemplateDefaults;
		private readonly ICoreObject m_PlcCoreObject;
        /// <summary>
        /// Stays null when the three-argument constructor is used; GetService checks for that case.
        /// </summary>
        private readonly IRseSettingsProxy m_SettingsProxy;
        private readonly IServiceProvider m_ServiceProvider;
        
        /// <summary>
        /// Filled on first use of AlarmServices; if the provider returns null, the field stays null
        /// and the provider is asked again on the next access.
        /// </summary>
        private IAlarmServices m_AlarmServicesLazyLoaded;
        
        #endregion
		
		#region IAlarmDataTemplate members

		/// <see cref="IAlarmDataTemplate.Defaults"/>
		public IAlarmDataTemplateDefaults Defaults
		{
			get
			{
				return m_AlarmTemplateDefaults;
			}
			set
			{
				m_AlarmTemplateDefaults = value;
			}
		}

		/// <see cref="IAlarmDataTemplate.AlarmClass"/>
		public virtual IAlarmClass AlarmClass
		{
			get
			{
				IAlarmClass alarmClass = null;
				if (m_PlcCoreObject != null && !m_PlcCoreObject.IsDeleted)
				{
					// Recomputed on every read, so changes to the project's alarm classes or to
					// the acknowledgement default show up without any cache to refresh.
					alarmClass = GetSystemAlarmClass(Acknowledgement);
				}

				return alarmClass;
			}
			// The value is ignored: the class always follows from the acknowledgement flag.
			set
			{
			}
		}

		/// <see cref="IAlarmDataTemplate.Priority"/>
		public virtual int Priority
		{
			get
			{
                // The setter below discards its value, so priority changes only when a different
                // Defaults object is assigned.
                return m_AlarmTemplateDefaults.priority;
			}
			set
			{
			}
		}

        public int AcknowledgementGroup
        {
            get
            {
                 return m_AlarmTemplateDefaults.AcknowledgementGroup;
            }
            set
            {
            }
        }

        public int DisplayClass
        {
            get
            {
                return m_AlarmTemplateDefaults.displayClass;
            }
            set
            {
            }
        }

		/// <see cref="IAlarmDataTemplate.Acknowledgement"/>
		public virtual bool Acknowledgement
		{
			get
			{
                return m_AlarmTemplateDefaults.acknowledgement;
			}
			set
			{
			}
		}

		/// <see cref="IAlarmDataTemplate.Report"/>
		public virtual bool Report
        {
            get
            {
                return m_AlarmTemplateDefaults.report;
            }
            set
            {
            }
        }
		#region ILanguageTextManagement members

		public string GetText(CultureInfo language)
		{
            // The resource key is the defaults id followed by "_Text"; for an id "Foo" the lookup
            // key is "Foo_Text" in the given culture.
            return GetDefaultText(ResourceId, "_Text", language);
		}

		public string GetInfoText(CultureInfo language)
		{
            return GetDefaultText(ResourceId, "_InfoText", language);
		}

		public string GetAdditionalText1(CultureInfo language)
		{
			// No resource lookup exists for this text, so null is returned for every language.
			return null;
		}

		/// <summary>
		/// Text setters and ResetTexts do nothing; the texts are fixed by the resources.
		/// </summary>
		public void SetText(string text, CultureInfo language)
		{
		}

		public void SetInfoText(string infoText, CultureInfo language)
		{
		}
		public void ResetTexts()
		{
		}
		#region Private

        private string GetDefaultText(string faultCategoryId, string typeExtension, CultureInfo language)
        {
            // ResourceManager falls back through parent cultures to the neutral resources and
            // returns null only when no culture has the key.
            string text = __res.General.ResourceManager.GetString(faultCategoryId + typeExtension, language);
            if (text != null)
            {
                text = ReplacePlaceHolders(text);
            }
            else
            {
                // On a missing key, the bare id is returned so callers still get non-null text,
                // and the assertion flags the gap.
                text = faultCategoryId;
                RseHelper.Assert(false, "Missing Resource for faultCategoryId: " + faultCategoryId);
            }
            return text;
        }

        private string ReplacePlaceHolders(string text)
        {
            // Each "{PlaceholderId}" is replaced with that placeholder's internal name, in list
            // order; a placeholder with id "1" turns "{1}" into its internal name, and unknown
            // braces are left as they are.
            foreach (PlaceholderBase placehouder in m_AlarmTemplateDefaults.PlaceholderList)
            {
                text = text.Replace("{" + placehouder.PlaceholderId + "}", placehouder.GetInternalName());
            }

            // Resource strings carry a backslash followed by r or n as two characters; these
            // become real carriage returns and line feeds. This runs after the placeholder
            // replacement, so such sequences inside inserted names are converted too.
            text = text.Replace("\\r", "\r");
            text = text.Replace("\\n", "\n");

            return text;
        }

		#endregion

		#endregion

		/// <see cref="IAlarmDataTemplate.PlcCoreObject"/>
		public ICoreObject PlcCoreObject
		{
			get
			{
				return m_PlcCoreObject;
			}
		}
		#endregion

        /// <summary>
        /// Gets the system alarm class dependent on the corresponding acknowledgement mode parameter.
        /// </summary>
        /// <param name="acknowledgement">If the acknowledgement mode is 'true' the appropriate alarm class will be returned.</param>
        /// <returns>The alarm class.</returns>
		protected IAlarmClass GetSystemAlarmClass(bool acknowledgement)
		{
			IAlarmClass alarmClass = null;
			IAlarmClass[] alarmClasses = null;
			
            if (m_PlcCoreObject != null && !m_PlcCoreObject.IsDeleted)
            {
                // Alarm classes live on the project data object resolved from the PLC, not on the
                // PLC object itself.
                ICoreObject projectDataCoreObject = RseAlarmService.GetProjectDataCoreObject(m_PlcCoreObject);

                // If the project data, the services or the class manager is missing, alarmClasses
                // stays null and the method returns null.
                if (projectDataCoreObject != null && AlarmServices != null && AlarmServices.AlarmClassManager != null)
                {
                    alarmClasses = AlarmServices.AlarmClassManager.GetAlarmClasses(projectDataCoreObject);
                }

                if (alarmClasses != null)
                {
                    // get system default alarm classes
                    IAlarmClass alarmClassAckedDefaultSystem = AlarmServices.AlarmClassManager.GetAlarmClass(projectDataCoreObject, AlarmClassConstants.Names[0]);
                    IAlarmClass alarmClassUnackedDefaultSystem = AlarmServices.AlarmClassManager.GetAlarmClass(projectDataCoreObject, AlarmClassConstants.Names[1]);
                    if (alarmClassAckedDefaultSystem != null && alarmClassUnackedDefaultSystem != null)
                    {
                        if (acknowledgement == alarmClassAckedDefaultSystem.Acknowledgement)
                        {
                            return alarmClassAckedDefaultSystem;
                        }
                        if (acknowledgement == alarmClassUnackedDefaultSystem.Acknowledgement)
                        {
                            return alarmClassUnackedDefaultSystem;
                        }
                    }

                    // search for alarm class with corresponding acknowledgement
                    foreach (IAlarmClass ac in alarmClasses)
                    {
                        if (acknowledgement == ac.Acknowledgement)
                        {
                            alarmClass = ac;
                            break;
                        }
                    }
                }
                else
                {
			        alarmClass = null;
                }
			}
			return alarmClass;
		}

		#region IDisposable

		private bool disposed;

		/// <summary> Disposes the <see cref="AlarmSendAndAcknowledgeTemplate"/> object.</summary>
		public void Dispose()
		{
			Dispose(true);
			// Dispose has already run, so the finalizer would only repeat work.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Cleanup unmanaged resources. 
		/// </summary>
		/// <param name="disposing">True, if the destructor is called by the <see cref="IDisposable"/> instance. False, if the finalizer is called.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Guards against repeated Dispose calls, so DisableEvents runs at most once.
			if (!disposed)
			{
				if (disposing)
				{
					// Skipped on the finalizer path, where other managed objects may already be
					// finalized.
					DisableEvents();
				}
			}
			// Set on both paths, so a finalizer after an explicit Dispose does nothing.
			disposed = true;
		}
		/// <summary>Finalizer.</summary>
		~AlarmSendAndAcknowledgeTemplate()
		{
			Dispose(false);
		}

		#endregion

		#region IAlarmTextTemplateStore implementation
		#region constants

        internal const int c_MaxCoreTextLength = 32767;

		#endregion

		/// <summary>
		/// Eventhandler which is triggered when AlarmTextTemplateStore changes.
		/// </summary>
		public event EventHandler<EventArgs> AlarmTextTemplateStoreChanged;

		#region private and internal methods

		/// <summary>
		/// Constructor for the AlarmSendAndAcknowledgeTemplate class.
		/// </summary>
		/// <param name="alarmDefaults">Template containing all defaults.</param>
		/// <param name="plcCoreObject">Cpu where the template is used.</param>
        /// <param name="serviceProvider">Application specific service provider.</param>
		/// <param name="settingsProxy">Used to store templates.</param>
        protected AlarmSendAndAcknowledgeTemplate(IAlarmDataTemplateDefaults alarmDefaults, ICoreObject plcCoreObject, IServiceProvider serviceProvider, IRseSettingsProxy settingsProxy)
		{
			// All four arguments are required; the order of the checks decides which parameter is
			// named when several are null.
			if (alarmDefaults == null)
			{
				throw new ArgumentNullException("alarmDefaults");
			}
			if (plcCoreObject == null)
			{
				throw new ArgumentNullException("plcCoreObject");
			}
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
			if (settingsProxy == null)
			{
				throw new ArgumentNullException("settingsProxy");
			}
			m_AlarmTemplateDefaults = alarmDefaults;
            m_PlcCoreObject = plcCoreObject;
            m_ServiceProvider = serviceProvider;
            m_SettingsProxy = settingsProxy;
		}

        /// <summary>
        /// Constructor for the AlarmSendAndAcknowledgeTemplate class.
        /// </summary>
        /// <param name="alarmDefaults">Template containing all defaults.</param>
        /// <param name="plcCoreObject">Cpu where the template is used.</param>
        /// <param name="serviceProvider">Application specific service provider.</param>
        protected AlarmSendAndAcknowledgeTemplate(IAlarmDataTemplateDefaults alarmDefaults, ICoreObject plcCoreObject, IServiceProvider serviceProvider)
        {
            // Leaves m_SettingsProxy null, so a later GetService request for IPropertyContainer
            // throws InvalidOperationException.
            if (alarmDefaults == null)
            {
                throw new ArgumentNullException("alarmDefaults");
            }
            if (plcCoreObject == null)
            {
                throw new ArgumentNullException("plcCoreObject");
            }
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            m_AlarmTemplateDefaults = alarmDefaults;
            m_PlcCoreObject = plcCoreObject;
            m_ServiceProvider = serviceProvider;
        }

        /// <summary>
        /// Gets the service associated with the specified service type.
        /// </summary>
        /// <param name="serviceType">The service type.</param>
        /// <returns>The service.</returns>
        public object GetService(Type serviceType)
        {
            // Only IPropertyContainer is served; every other type, including IAlarmServices,
            // returns null rather than being passed on to m_ServiceProvider.
            if (serviceType == typeof(IPropertyContainer))
            {
                if (m_SettingsProxy == null)
                {
                    throw new InvalidOperationException("This instance of AlarmTextTemplate doesn'T provide a PropertyContainer. Use overloaded constructor to create a instance with a propertyContainer.");
                }

                // Each call builds a new container that wraps this template, the settings proxy
                // and the outer provider.
                return new MessageTypePropertyContainer(this, m_SettingsProxy, m_ServiceProvider);
            }

            return null;
        }

        /// <summary>
        /// Internally creates alarm classes if the project doesn't have any alarm classes.
        /// </summary>
        /// <returns>An array of created IAlarmClass objects.</returns>
        internal IAlarmClass[] InternallyCreateAlarmClasses()
        {
            IAlarmClass[] alarmClasses = null;
            // Returns null when the services or the class manager are missing, or the PLC is
            // deleted; only then, or when project data can't be resolved, is nothing created.
            if (AlarmServices != null && AlarmServices.AlarmClassManager != null && m_PlcCoreObject != null && !m_PlcCoreObject.IsDeleted)
            {
                ICoreObject projectDataCoreObject = RseAlarmService.GetProjectDataCoreObject(m_PlcCoreObject);
                if (projectDataCoreObject != null)
                {
                    alarmClasses = AlarmServices.AlarmClassManager.CreateSystemAlarmClasses(projectDataCoreObject, 1);
                }
            }
            return alarmClasses;
        }

        /// <summary>
        /// Gets lazy loaded IAlarmServices.
        /// </summary>
        private IAlarmServices AlarmServices
        {
            get
            {
                if (m_AlarmServicesLazyLoaded == null)
                {
                    // The cast throws InvalidCastException if the provider returns an object of
                    // another type.
                    m_AlarmServicesLazyLoaded = (IAlarmServices)m_ServiceProvider.GetService(typeof(IAlarmServices));
                }
                return m_AlarmServicesLazyLoaded;
            }
        }

        /// <summary>
        /// Gets the IServiceProvider.
        /// </summary>
        protected IServiceProvider ServiceProvider
        {
            get
            {
                return m_ServiceProvider;
            }
        }

		/// <summary>
		/// Gets the resource key.
		/// </summary>
		private string ResourceId
		{
			get
			{
				// Read through Defaults, so assigning a new defaults object also changes the
				// resource keys used by GetText and GetInfoText.
				return this.Defaults.id;
			}
		}
        #endregion
        /// <summary>
        /// Enables the events
        /// </summary>
        public virtual void EnableEvents()
        {
        }

		/// <summary>
		/// Disables the events
		/// </summary>
        protected virtual void DisableEvents()
        {
        }
        #endregion
    }
}
