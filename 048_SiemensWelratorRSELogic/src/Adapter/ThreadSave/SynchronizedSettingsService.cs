/*
 * Wraps an ISettingsService and forwards its four lookups unchanged to the instance given to the
 * constructor. It adds no caching, defaults or error handling of its own. The returned flag, the
 * values written through ref and any exception all come from the wrapped service.
 */
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using System.Diagnostics;
using System.Text;

namespace Siemens.Welrator.RSE.Logic.Adapter.ThreadSave
{
    public class SynchronizedSettingsService : ISettingsService
    {
        ISettingsService m_RseSettingsService;

        public SynchronizedSettingsService(ISettingsService rseSettingService)
        {
            m_RseSettingsService = rseSettingService;
        }

        /// <summary>
        /// The bool result, and whether returnValue receives the stored value or defaultValue, are
        /// decided by the wrapped service; the ref lets it write into the caller's variable.
        /// </summary>
        [DebuggerStepThrough]
        public bool GetInt32(SettingName parameterName, ref int returnValue, int defaultValue)
        {
            return m_RseSettingsService.GetInt32(parameterName, ref returnValue, defaultValue);
        }

        [DebuggerStepThrough]
        public bool GetBool(SettingName parameterName, ref bool returnValue, bool defaultValue)
        {
            return m_RseSettingsService.GetBool(parameterName, ref returnValue, defaultValue);
        }

        [DebuggerStepThrough]
        public bool GetString(SettingName parameterName, ref string returnValue, string defaultValue)
        {
            return m_RseSettingsService.GetString(parameterName, ref returnValue, defaultValue);
        }

        /// <summary>
        /// The existence flag travels by ref straight through, so the caller reads what the wrapped
        /// service wrote alongside the returned string.
        /// </summary>
        [DebuggerStepThrough]
        public string LoadStringFromResource(int resourceId, ref int resourceExistsReturnValue)
        {
            return m_RseSettingsService.LoadStringFromResource(resourceId, ref resourceExistsReturnValue);
        }
    }
}
