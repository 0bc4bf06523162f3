using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.AlarmServices.Interfaces;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer;
using Siemens.Welrator.Rse.Logic.__res;
using Siemens.Welrator.Rse.Logic.DataBinding.Containers;
using Siemens.Welrator.Rse.Logic.Services;
using System;
using System.Globalization;

namespace Siemens.Welrator.Rse.Logic
{
    /// <summary>
    /// Base class for container for an alarm definition within the PLC for message class
    /// support.
    /// </summary>
    public abstract class AlarmTemplate : IAlarmDataTemplate, IServiceProvider, IDisposable
    {
        /// <summary>
        /// The alarm text template defaults.
        /// </summary>
        private IAlarmDataTemplateDefaults m_AlarmTextTemplateDefaults;

        /// <summary>
        /// The PLC core object.
        /// </summary>
        private ICoreObject m_PlcCoreObject;

        /// <summary>
        /// The proxy for the Sm11RseSettings.
        /// </summary>
        private IRseSettingsProxy m_SettingsProxy;

        /// <summary>
        /// The service provider object.
        /// </summary>
        private IServiceProvider m_ServiceProvider;
        /// <summary>
        /// Stays null until AlarmServices is first read. A null answer from the provider is not
        /// cached, so the lookup is retried on the next read.
        /// </summary>
        private IAlarmServices m_AlarmServicesLazyLoaded;

        #region private member

        /// <summary>
        /// Flag to detect redundant calls.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Maximum length of texts stored on controller.
        /// </summary>
        internal const int c_MaxCoreTextLength = 32767;

        #endregion

        /// <summary>
        /// Gets or sets the alarm class of the message.
        /// </summary>
        public abstract IAlarmClass AlarmClass { get; set; }

        /// <summary>
        /// Gets or sets the priority of the alarm.
        /// </summary>
        public abstract int Priority { get; set; }

        /// <summary>
        /// Gets or sets the department the alarm shall be routed to.
        /// </summary>
        public abstract int AcknowledgementGroup { get; set; }

        /// <summary>
        /// Gets or sets the display class of the alarm.
        /// </summary>
        public abstract int DisplayClass { get; set; }

        /// <summary>
        /// Gets or sets if the alarm requires acknowledgement before goes away.
        /// </summary>
        public abstract bool Acknowledgement { get; set; }

        /// <summary>
        /// Gets or sets whether messages with this message template should be reported or not.
        /// </summary>
        public abstract bool Report { get; set; }

        /// <summary>
        /// Gets the alarm text for the desired language.
        /// <para>The texts are be tranformed before returning it here by replacing the placeholders. 
        /// So this function can be used for showing the transformed text in an ALARM_S instance only.</para>
        /// </summary>
        /// <param name="language">The language.</param>
        /// <returns>The transformed text.</returns>
        public abstract string GetText(CultureInfo language);

        /// <summary>
        /// Gets the alarm info text for the desired language.
        /// <para>The texts are be tranformed before returning it here by replacing the placeholders. 
        /// So this function can be used for showing the transformed text in an ALARM_S instance only.</para>
        /// </summary>
        /// <param name="language">The language.</param>
        /// <returns>The transformed text.</returns>
        public abstract string GetInfoText(CultureInfo language);


        /// <summary>
        /// Gets the additional text <see cref="AdditionalText1"/> for the desired language.
        /// Creates <see cref="IAlarmDataTemplateDefaults.AdditionalTextPlaceholderList"/> by an indexed placeholder.
        /// The depending templates must be defined for each initial language at first with name+'<paramref name="language"/>'+"AddText1_Text".
        /// Placeholders must be defined too. If the needed language's template doesn't exist, default content is used to show warning texts.
        /// </summary>
        /// <param name="language">The language of the wanted resource.</param>
        /// <returns>Alarm additonal text with indexed placeholders replaced by Defaults.</returns>
        public abstract string GetAdditionalText1(CultureInfo language);

        /// <summary>
        /// Sets the alarm message text for a specific language.
        /// </summary>
        /// <param name="text">Alarm message text.</param>
        /// <param name="language">language of text.</param>
        public abstract void SetText(string text, CultureInfo language);

        /// <summary>
        /// Sets the alarm info text only for the given language.
        /// </summary>
        /// <param name="infoText">The info text of the alarm.</param>
        /// <param name="language">The language.</param>
        public abstract void SetInfoText(string infoText, CultureInfo language);

        /// <summary>
        /// Remove all language specific texts. After calling of this method,
        /// the text properties TextElement and InfoTextElement contain just the constant default texts
        /// defined in the Resources file.
        /// </summary>
        public abstract void ResetTexts();

        /// <summary>
        /// Gets the resource id to look up the texts in the resource file.
        /// </summary>
        protected abstract string ResourceId { get; }

        /// <summary>
        /// Activate the events.
        /// </summary>
        public abstract void EnableEvents();

        /// <summary>
        /// Event, which will be fired if the AlarmTextTemplateStore <see cref="AlarmTemplateStoreV12"/> changed.
        /// </summary>
        public abstract event EventHandler<EventArgs> AlarmTextTemplateStoreChanged;

        /// <summary>
        /// Gets or sets the alarm defaults.
        /// </summary>
        /// <returns></returns>
        public IAlarmDataTemplateDefaults Defaults
        {
            // Every V12 property value and text lookup reads through here, so an instance assigned
            // by the setter takes effect on the next read.
            get { return m_AlarmTextTemplateDefaults; }

            set { m_AlarmTextTemplateDefaults = value; }
        }

        /// <summary>
        /// Gets the PLC specific core object.
        /// </summary>
        public ICoreObject PlcCoreObject
        {
            get { return m_PlcCoreObject; }
        }

        /// <summary>
        /// Gets the alarm services, loaded on first access.
        /// </summary>
        private IAlarmServices AlarmServices
        {
            get
            {
                if (null == m_AlarmServicesLazyLoaded)
                {
                    // The cast throws InvalidCastException if the provider returns an object of
                    // another type. A null result passes through unchanged.
                    m_AlarmServicesLazyLoaded = (IAlarmServices)m_ServiceProvider.GetService(typeof(IAlarmServices));
                }
                return m_AlarmServicesLazyLoaded;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmTemplate"/> class.
        /// </summary>
        /// <param name="alarmDefaults">Alarm text resource placeholders with optional default values.</param>
        /// <param name="plcCoreObject">PLC core ObjectFrame object.</param>
        /// <param name="serviceProvider">Service provider.</param>
        /// <param name="settingsProxy">Rse settings proxy.</param>
        protected AlarmTemplate(IAlarmDataTemplateDefaults alarmDefaults, ICoreObject plcCoreObject, IServiceProvider serviceProvider, IRseSettingsProxy settingsProxy)
        {
            // All four arguments are required here. This is the only constructor that stores a
            // settings proxy, which GetService needs to build the property container.
            if (null == alarmDefaults)
                throw new ArgumentNullException("alarmDefaults");
            if (null == plcCoreObject)
                throw new ArgumentNullException("plcCoreObject");
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");
            if (null == settingsProxy)
                throw new ArgumentNullException("settingsProxy");

            m_AlarmTextTemplateDefaults = alarmDefaults;
            m_PlcCoreObject = plcCoreObject;
            m_ServiceProvider = serviceProvider;
            m_SettingsProxy = settingsProxy;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmTemplate"/> class.
        /// </summary>
        /// <param name="alarmDefaults">Alarm text resource placeholders with optional default values.</param>
        /// <param name="plcCoreObject">PLC core ObjectFrame object.</param>
        /// <param name="serviceProvider">Service provider.</param>
        protected AlarmTemplate(IAlarmDataTemplateDefaults alarmDefaults, ICoreObject plcCoreObject, IServiceProvider serviceProvider)
        {
            if (null == alarmDefaults)
                throw new ArgumentNullException("alarmDefaults");
            if (null == plcCoreObject)
                throw new ArgumentNullException("plcCoreObject");
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");

            // This overload leaves the settings proxy null, so requesting IPropertyContainer from
            // GetService throws on instances built through it.
            m_AlarmTextTemplateDefaults = alarmDefaults;
            m_PlcCoreObject = plcCoreObject;
            m_ServiceProvider = serviceProvider;
        }

        /// <summary>
        /// Gets the default text of the message.
        /// </summary>
        /// <param name="faultCategoryId">The fault category id.</param>
        /// <param name="typeExtension">The type extension.</param>
        /// <param name="language">The language.</param>
        /// <returns></returns>
        protected string GetDefaultText(string faultCategoryId, string typeExtension, CultureInfo language)
        {
            // The key is faultCategoryId concatenated with typeExtension and resolved for the
            // given culture. ResourceManager falls back to parent cultures when the language has
            // no entry of its own.
            string defaultText = General.ResourceManager.GetString(faultCategoryId + typeExtension, language);
            if (null != defaultText)
            {
                defaultText = ReplacePlaceHolders(defaultText);
            }
            else
            {
                // On a missing resource the category id itself is returned instead of a text, and
                // the assertion reports which id was missing.
                defaultText = faultCategoryId;
                RseHelper.Assert(false, "Missing Resource for faultCategoryId: " + faultCategoryId);
            }
            return defaultText;
        }

        /// <summary>
        /// Replaces the place holder by their internal names and transforms 
        /// the teplate string in a alarm text template.
        /// </summary>
        /// <param name="text">The text to be processed by replacing the placeholders.</param>
        protected string ReplacePlaceHolders(string text)
        {
            // Only null is rejected. Any other input comes back with its tokens replaced.
            if (null == text)
                throw new ArgumentNullException("text");

            // Replace placeholder id by internal name
            foreach (PlaceholderBase placeHolder in m_AlarmTextTemplateDefaults.PlaceholderList)
            {
                // Each "{id}" token becomes the placeholder's internal name. For example, with
                // PlaceholderId 2 the text "Value {2}" gets that placeholder's internal name in
                // place of "{2}". Tokens without a matching placeholder remain in the text.
                text = text.Replace("{" + placeHolder.PlaceholderId + "}", placeHolder.GetInternalName());
            }

            // Replace text elements
            text = text.Replace(@"\r", "\r");
            // Resource texts hold line breaks as the two-character sequences backslash-r and
            // backslash-n, and these become real carriage return and line feed characters. Because
            // this runs after the placeholder pass, such sequences coming from internal names are
            // converted as well.
            text = text.Replace(@"\n", "\n");
            return text;
        }

        /// <summary>
        /// Retrieves the alarm class by given <paramref name="acknowledgement"/>. If the
        /// PlcCoreObject is not available or no alarm class matches, null will be returned.
        /// </summary>
        /// <param name="acknowledgement">The acknowledgement of the given alarm class.</param>
        /// <returns>The found alarm class or null if none was found.</returns>
        internal IAlarmClass GetSystemAlarmClass(bool acknowledgement)
        {
            IAlarmClass alarmClass = null;
            IAlarmClass[] alarmClasses = null;

            // A missing or deleted core object yields null without touching the alarm services.
            if (null != m_PlcCoreObject && !m_PlcCoreObject.IsDeleted)
            {
                ICoreObject projectDataCoreObject = RseAlarmService.GetProjectDataCoreObject(m_PlcCoreObject);

                if (null != projectDataCoreObject && null != AlarmServices && null != AlarmServices.AlarmClassManager)
                {
                    // Get all AlarmClasses, which belong to an alarm ProjectDataCoreObject.
                    alarmClasses = AlarmServices.AlarmClassManager.GetAlarmClasses(projectDataCoreObject);
                }

                if (alarmClasses != null)
                {
                    // The first class in the manager's returned order with a matching flag wins.
                    // When several classes match, that ordering decides which one is used.
                    foreach (IAlarmClass myAlarmClass in alarmClasses)
                    {
                        if (acknowledgement == myAlarmClass.Acknowledgement)
                        {
                            alarmClass = myAlarmClass;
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

        #region internal method

        /// <summary>
        /// The defaults for the system alarm classes:
        /// AcknowledgeableMessageClass, IncomingEvent and OutgoingEvent in case of no
        /// alarm class for the given priority exists.
        /// </summary>
        /// <returns>An array of all alarm classes within this alarm ProjectDataManager.</returns>
        internal IAlarmClass[] InternallyCreateAlarmClasses()
        {
            IAlarmClass[] alarmClasses = null;
            // Every dependency is checked first, so a missing service, a missing manager or a
            // deleted core object returns null instead of throwing.
            if ((null != AlarmServices) && (null != AlarmServices.AlarmClassManager) && null != m_PlcCoreObject && !m_PlcCoreObject.IsDeleted)
            {
                ICoreObject projectDataCoreObject = RseAlarmService.GetProjectDataCoreObject(m_PlcCoreObject);
                if (null != projectDataCoreObject)
                {
                    // Returns whatever the manager creates for the project data object. The result
                    // is null when no project data object is found.
                    alarmClasses = AlarmServices.AlarmClassManager.CreateSystemAlarmClasses(projectDataCoreObject, 1);
                }
            }
            return alarmClasses;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Implementation of <see cref="System.IDisposable"/>'s Dispose method.
        /// </summary>
        /// <remarks>
        /// This method exists because we may not change the signature of the existing
        /// Dispose method because of backward Compatibility. Now, according to the MSDN
        /// documentation each dispose-able class should have a finalizer calling
        /// the corresponding dispose virtual method to ensure dispose will
        /// be called.
        /// <see cref="Dispose(bool)"/></remarks>
        public void Dispose()
        {
            // Dispose(true) runs before SuppressFinalize, so after an explicit dispose the
            // finalizer of a derived type does not run a second cleanup.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Frees unused ressources.
        /// </summary>
        /// <param name="disposing">True, if called manually. False, if called by GC.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
            }
            // Set on every call, so later calls find the flag already set.
            this.disposed = true;
        }

        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Gets the property container object if requested.
        /// </summary>
        /// <param name="serviceType">The type of the service (only IPropertyContainer is supported).</param>
        /// <returns>The property container implementation.</returns>
        public object GetService(Type serviceType)
        {
            // Return the property container for this object.
            if (serviceType == typeof(IPropertyContainer))
            {
                // Only instances built with the four-argument constructor hold a proxy.
                if (null == m_SettingsProxy)
                {
                    throw new InvalidOperationException("This instance of AlarmTextTemplate doesn'T provide a PropertyContainer. Use overloaded constructor to create a instance with a propertyContainer.");
                }
                // A new container is created on each request, so callers never share one instance.
                return new MessageTypePropertyContainer(this, m_SettingsProxy, m_ServiceProvider);
            }

            // Return nothing for other types.
            return null;
        }

        #endregion
    }
}
