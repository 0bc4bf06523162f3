/*
 * Keeps the syslog server list of one configuration object as a single binary attribute. A read
 * fetches the blob and has the serializer rebuild a store from it. A write serializes the whole
 * store and replaces the attribute, so every change rewrites the full list.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess
{
    internal class SysLogDataAccess : ISysLogDataAccess
    {
        private readonly IConfigObject m_ConfigObject;
        private readonly ISysLogSerializer m_SysLogSerializer;

        internal SysLogDataAccess(
            IConfigObject configObject,
            ISysLogSerializer sysLogSerializer)
        {
            m_ConfigObject = configObject;
            m_SysLogSerializer = sysLogSerializer;
        }

        #region Public Interface ISysLogDataAccess
        // --- Get ---
        ISysLogServerStore ISysLogDataAccess.GetSysLogServerStore()
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            // Reads the same attribute name that SetSysLogCache writes. The deserializer turns a
            // null or empty blob into an empty store.
            CoreBlob sysLogContainerBlob = m_ConfigObject.AttributeAccess.GetAnyAttribute<CoreBlob>("SysLogServerContainerCache", accessCode, null);
            return m_SysLogSerializer.Deserialize(sysLogContainerBlob);
        }
        
        // --- Set ---
        void ISysLogDataAccess.SetSysLogCache(ISysLogServerStore sysLogServerStore)
        {
            CoreBlob sysLogContainerBlob = m_SysLogSerializer.Serialize(sysLogServerStore);
            m_ConfigObject.AttributeAccess.SetAnyAttribute("SysLogServerContainerCache", sysLogContainerBlob);
        }
        #endregion Public Interface ISysLogDataAccess
    }
}
