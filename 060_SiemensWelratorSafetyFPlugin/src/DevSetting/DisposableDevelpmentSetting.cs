using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.FPlugin.DevSetting
{
    /// <summary>
    /// Container class which removes a non-persisted development setting when disposed
    /// using (_map.CreateNonPersistedSetting(mySetting, true))
    /// {
    ///     // your code
    /// }
    /// </summary>
    internal class DisposableDevelpmentSetting : IDisposable
    {
        private readonly DevelopmentSettingsMap m_Map;
        private readonly DevelopmentSettings m_Setting;

        public DisposableDevelpmentSetting(DevelopmentSettingsMap map, DevelopmentSettings setting)
        {
            if (map == null)
            {
                throw new ArgumentNullException("map");
            }
            m_Map = map;
            m_Setting = setting;
        }

        public void Dispose()
        {
            m_Map.RemoveNonPersistedSetting(m_Setting);
        }
    }
}
