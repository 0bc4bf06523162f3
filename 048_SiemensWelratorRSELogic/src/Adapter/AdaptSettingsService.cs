/*
 * Answers setting lookups by SettingName from three sources: an IConfiguration object obtained
 * through InstanceFactory, the IIniInformationManager taken from the service provider at
 * construction, and a string loader also obtained through InstanceFactory. Each Get method writes
 * its answer through the ref parameter and returns true only for the names it actually fills, so
 * callers must check the return value rather than trust the output alone.
 */
using System;
using System.Globalization;

using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;


namespace Siemens.Welrator.Rse.Logic.Adapter
{
    public class AdaptSettingsService : ISettingsService
    {
        /// <summary>
        /// Set once in the constructor and read only by the alarm and wait-cycle branches of
        /// GetInt32.
        /// </summary>
        private IIniInformationManager m_IniInformationManager;

        public AdaptSettingsService(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null) { throw new ArgumentNullException(nameof(serviceProvider)); }

            m_IniInformationManager = (IIniInformationManager)serviceProvider.GetService(typeof(IIniInformationManager));
        }

        /// <summary>
        /// GlobalDBSourceNumber comes from IConfiguration and ignores defaultValue. The five other
        /// known names read the key of the same text in the FBCodeConfig group, with defaultValue
        /// passed to the INI reader as its fallback, and all of them return true. Any other name
        /// copies defaultValue and returns false; for example, an unlisted name with defaultValue
        /// 10 yields returnValue 10 and false.
        /// </summary>
        public bool GetInt32(SettingName parameterName, ref int returnValue, int defaultValue)
        {
            bool returnCode = false;

            if (parameterName == SettingName.GlobalDBSourceNumber)
            {
                // The configuration object is requested from InstanceFactory on every call rather
                // than held in a field.
                IConfiguration iniInfo = (IConfiguration)InstanceFactory.CreateInstance(typeof(IConfiguration));
                returnValue = iniInfo.GlobalDBParam;
                returnCode = true;
            }
            else if (parameterName == SettingName.AlarmBufferSize)
            {
                returnValue = m_IniInformationManager.GetIniInt32(SectionType.SimaticManagerConfigurationSection,
                    "FBCodeConfig", "AlarmBufferSize", defaultValue);
                returnCode = true;
            }
            else if (parameterName == SettingName.AlarmProCycle1)
            {
                returnValue = m_IniInformationManager.GetIniInt32(SectionType.SimaticManagerConfigurationSection,
                    "FBCodeConfig", "AlarmProCycle1", defaultValue);
                returnCode = true;
            }
            else if (parameterName == SettingName.AlarmProCycle2)
            {
                returnValue = m_IniInformationManager.GetIniInt32(SectionType.SimaticManagerConfigurationSection,
                    "FBCodeConfig", "AlarmProCycle2", defaultValue);
                returnCode = true;
            }
            else if (parameterName == SettingName.AlarmProCycle3)
            {
                returnValue = m_IniInformationManager.GetIniInt32(SectionType.SimaticManagerConfigurationSection,
                    "FBCodeConfig", "AlarmProCycle3", defaultValue);
                returnCode = true;
            }
            else if (parameterName == SettingName.SFB52WaitCycles)
            {
                returnValue = m_IniInformationManager.GetIniInt32(SectionType.SimaticManagerConfigurationSection,
                    "FBCodeConfig", "SFB52WaitCycles", defaultValue);
                returnCode = true;
            }
            else if (parameterName == SettingName.AlarmDelay)
            {
                returnValue = m_IniInformationManager.GetIniInt32(SectionType.SimaticManagerConfigurationSection,
                    "FBCodeConfig", "AlarmDelay", defaultValue);
                returnCode = true;
            }
            else
            {
                returnValue = defaultValue;
            }

            return returnCode;
        }

        /// <summary>
        /// No SettingName is handled here: returnValue always becomes defaultValue and the result
        /// is always false.
        /// </summary>
        public bool GetBool(SettingName parameterName, ref bool returnValue, bool defaultValue)
        {
            bool returnCode = false;
            // currently no parameters defined
            returnValue = defaultValue;

            return returnCode;
        }

        /// <summary>
        /// Unlike the other getters, an unknown name throws RseException instead of returning
        /// false. DDTFileName is filled from DTAFile() and returns true. The three other listed
        /// names return false and leave returnValue as the caller passed it, because defaultValue
        /// is never assigned.
        /// </summary>
        public bool GetString(SettingName parameterName, ref string returnValue, string defaultValue)
        {
            bool returnCode;
            if (parameterName == SettingName.DDTFileName)
            {
                IConfiguration iniInfo = (IConfiguration)InstanceFactory.CreateInstance(typeof(IConfiguration));
                returnValue = iniInfo.DTAFile();
                returnCode = true;
            }
            else if (parameterName == SettingName.HistoryTextListName)            
            {                
                returnCode = false;
            }
            else if (parameterName == SettingName.PgAddrResFileName)            
            {                
                returnCode = false;            }
            else if (parameterName == SettingName.MessagesLongTextName)            
            {                
                returnCode = false;
            }
            else
            {
                throw new RseException("Could not get the configuration information. " + parameterName);
            }

            return returnCode;
        }

        public string LoadStringFromResource(int resourceId, ref int resourceExistsReturnValue)
        {
            // Reset to 0 first and set to resourceId only when a non-null string comes back, so
            // callers can tell a found string from a missing one.
            resourceExistsReturnValue = 0;

            // The int id is cast to uint; in an unchecked context a negative id such as -1 becomes
            // 4294967295.
            string resourceString = ((ILoadStringOutOfClassicResources)InstanceFactory.CreateInstance(typeof(ILoadStringOutOfClassicResources))).LoadString(CultureInfo.CurrentUICulture, (uint)resourceId);
            if (resourceString != null)
            {
                resourceExistsReturnValue = resourceId;
            }

            return resourceString;
        }
    }
}
