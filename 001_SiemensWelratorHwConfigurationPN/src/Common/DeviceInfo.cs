/*
 * Takes the configuration object's "Subtype" string attribute, splits it at dots and uses the
 * first segment as the device family. GetDeviceFamily calls SplitDeviceNameToArray, which returns
 * null when there is no configuration object or the subtype is empty; in that case the caller's
 * default is returned.
 */
using System;
using Siemens.Welrator.Diagnose;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.CfgDataAccess;
using Siemens.Welrator.HwConfiguration.Basics.Diagnose;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    internal class DeviceInfo
    {
        internal enum DeviceInfos
        {
            /// <summary>
            /// Index of the family name within the split subtype segments.
            /// </summary>
            DeviceFamilyNamePosition = 0
        }

        private const char c_delimiter = '.';
        private IConfigBase m_configBase;

        internal DeviceInfo(IConfigBase configBase)
        {
            m_configBase = configBase;
        }

        internal string[] SplitDeviceNameToArray()
        {
            if (m_configBase == null)
            {
                return null;
            }
            else
            {
                String[] splittedString = null;

                string strTypeName = m_configBase.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), string.Empty);
                // A null or empty subtype leaves the result null instead of an empty array.
                if (!string.IsNullOrEmpty(strTypeName))
                {
                    splittedString = strTypeName.Split(c_delimiter);
                }
                return splittedString;
            }
        }

        internal string GetDeviceFamily(string defaultReturnVal)
        {
            String[] splittedArray = SplitDeviceNameToArray();
            if (null == splittedArray || 0 == splittedArray.Length)
            {
                return defaultReturnVal;
            }
            else
            {
                // Example: subtype "AB.CD.EF" gives "AB"; a subtype without a dot gives the whole
                // string.
                return splittedArray[(int)DeviceInfos.DeviceFamilyNamePosition];
            }
        }
    }
}
