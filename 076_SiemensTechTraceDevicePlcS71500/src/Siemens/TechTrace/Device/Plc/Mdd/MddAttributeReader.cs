/*
 * Reads a controller's device description attributes through its MDD service: PrepareForRead must
 * run before any read, loading the service factory and registering a service instance for the
 * device, or refreshing the instance already registered. ReadMddAttribute then fetches Boolean or
 * integer attributes by name, converts them, and leaves the given default where the service is
 * missing or the access fails. Dispose unregisters the instance with the cookie kept from
 * registration and then unloads the factory.
 */
using System;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.TechTrace.Device.Plc.Mdd
{
    /// <summary>
    /// Reads the device description attributes of a controller through the PLC languages' MDD service of that controller
    /// (its direct access by name, to Booleans and integers); an attribute it cannot read gives the default.
    /// </summary>
    internal sealed class MddAttributeReader : IMddAttributeReader
    {
        private const string s_MddServiceFactoryId = "Siemens.Simatic.PlcLanguages.BlockLogic.MDDServiceFactory";
        private readonly IWorkingContext m_WorkingContext;
        private readonly ICoreObject m_DeviceCoreObject;
        /// <summary>
        /// Loaded once and kept until Dispose, so repeated PrepareForRead calls do not load it
        /// again.
        /// </summary>
        private IMDDServiceFactory m_MddServiceFactory;
        private IMDDService m_MddService;
        /// <summary>
        /// Returned by registration; Dispose passes it back to unregister the same instance.
        /// </summary>
        private int m_MddServiceCookie;

        public MddAttributeReader(IWorkingContext workingContext, ICoreObject deviceCoreObject)
        {
            m_WorkingContext = workingContext;
            m_DeviceCoreObject = deviceCoreObject;
        }

        /// <summary>
        /// Registers at the controller's MDD service on the first read, and has it read the attributes again on later ones.
        /// </summary>
        public void PrepareForRead()
        {
            // Once registered, the service is only refreshed, so later reads see the attributes as
            // they are now.
            if (m_MddService != null)
            {
                m_MddService.UpdateMddService();
                return;
            }

            // If the load yields no IMDDServiceFactory, m_MddService stays null and every read
            // returns its default.
            m_MddServiceFactory = m_MddServiceFactory ?? m_WorkingContext.DlcManager.Load(s_MddServiceFactoryId) as IMDDServiceFactory;
            m_MddService = m_MddServiceFactory?.CreateSpecificMDDServiceInstance(m_DeviceCoreObject, out m_MddServiceCookie);
        }

        public void ReadMddAttribute<TField>(string attributeName, out TField field, TField defaultValue)
        {
            // The identity conversion makes the attribute and the field the same type.
            ReadMddAttribute<TField, TField>(attributeName, out field, defaultValue, value => value);
        }

        public void ReadMddAttribute<TAttribute, TField>(string attributeName, out TField field, TField defaultValue, Func<TAttribute, TField> convert)
        {
            // Set first so every early return or failed access leaves the default.
            field = defaultValue;
            if (m_MddService == null)
            {
                return;
            }

            object value = null;
            // Only bool goes to Boolean access; any other TAttribute is read as an int, e.g. a
            // long attribute is read as int 5 and converted to long 5.
            if (typeof(TAttribute) == typeof(bool))
            {
                if (m_MddService.BooleanDirectAccess(attributeName, out bool booleanValue) == MDDDirectAccessResult.Success)
                {
                    value = booleanValue;
                }
            }
            else if (m_MddService.IntegerDirectAccess(attributeName, out int integerValue) == MDDDirectAccessResult.Success)
            {
                value = integerValue;
            }

            if (value != null)
            {
                // ChangeType turns the boxed bool or int into TAttribute before convert runs, e.g.
                // int 0 to bool false; a TAttribute the value cannot convert to throws.
                field = convert((TAttribute)Convert.ChangeType(value, typeof(TAttribute), CultureInfo.InvariantCulture));
            }
        }

        public void Dispose()
        {
            if (m_MddService != null)
            {
                // Needs the factory and the cookie, so it runs before the factory is unloaded
                // below.
                m_MddServiceFactory.UnRegisterSpecificMDDServiceInstance(m_MddServiceCookie);
                m_MddService = null;
            }

            if (m_MddServiceFactory != null)
            {
                // Hands the factory back to the DlcManager it was loaded from.
                m_WorkingContext.DlcManager.Unload((IDlc)m_MddServiceFactory);
                m_MddServiceFactory = null;
            }
        }
    }
}
