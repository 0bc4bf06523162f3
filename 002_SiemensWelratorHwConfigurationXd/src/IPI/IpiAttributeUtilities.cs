/*
 * Reads single named attributes from configuration objects through
 * AttributeAccess.GetAnyAttribute, using a fresh AttributeAccessCode and a typed fallback value
 * for each read. A null object never causes a throw here, except in TryGetModuleCount. Instead it
 * yields a fixed value, which is not always the value used for a failed read. The Try methods, the
 * subnet and router getters and the byte getters also check the access code. Only
 * GetPnNameOfStation combines two reads, choosing which name attribute to read from the
 * auto-generate flag.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI
{
    /// <summary>
    /// IPI relevant attribute utilities
    /// </summary>
    internal static class IpiAttributeUtilities
    {
        /// <summary>
        /// Gets CP count.
        /// </summary>
        /// <returns>CP count</returns>
        internal static int GetCpCount(IConfigBase configObject)
        {
            // -99 is both the result for a null object and the fallback passed to the read.
            int cpCount = -99;
            if (configObject == null)
            {
                return cpCount;
            }

            var accessCode = new AttributeAccessCode();
            // The access code is not checked, so the result is whatever GetAnyAttribute returns
            // given the -99 fallback.
            cpCount = configObject.AttributeAccess.GetAnyAttribute<int>("NumberOfCpModules", accessCode, -99);
            return cpCount;
        }

        /// <summary>
        /// Gets PLC user comment.
        /// </summary>
        /// <returns>PLC user comment.</returns>
        internal static CoreTextAttribute GetComment(IConfigBase configObject)
        {
            // A null object gives null. Null is also the read's fallback, cast so that the generic
            // call can infer CoreTextAttribute.
            if (configObject == null)
            {
                return null;
            }

            var accessCode = new AttributeAccessCode();
            return configObject.AttributeAccess.GetAnyAttribute("Comment", accessCode, (CoreTextAttribute)null);
        }

        /// <summary>
        /// gets modified time of Cpu
        /// </summary>
        /// <returns>Cpu modified time</returns>
        internal static DateTime GetModifiedTime(IConfigBase configObject)
        {
            if (configObject == null)
            {
                // A null object gives default(DateTime), the same value that is passed as the
                // read's fallback.
                return new DateTime();
            }

            var modifiedTime = new DateTime();
            var accessCode = new AttributeAccessCode();
            modifiedTime = configObject.AttributeAccess.GetAnyAttribute("ModifiedTime", accessCode, modifiedTime);
            return modifiedTime;
        }

        /// <summary>
        /// Gets PLC catalog comment.
        /// </summary>
        internal static string GetCatalogComment(IConfigObject configObject)
        {
            string catalogComment = string.Empty;
            if (configObject != null)
            {
                var accessCode = new AttributeAccessCode();
                catalogComment = configObject.AttributeAccess.GetAnyAttribute("CatalogComment", accessCode, string.Empty);
            }
            return catalogComment;
        }

        /// <summary>
        /// Gets PLC installation date.
        /// </summary>
        internal static bool TryGetIdentificationInstallationDate(IConfigObject configObject, out DateTime result)
        {
            // result is always assigned first, so a null object returns false with
            // default(DateTime).
            result = default(DateTime);
            if (configObject != null)
            {
                var accessCode = new AttributeAccessCode();
                result = configObject.AttributeAccess.GetAnyAttribute("IdentificationInstallationDate", accessCode, result);
                // Success depends only on the access code, not on the date that was read.
                return accessCode.IsOkay;
            }
            return false;
        }

        /// <summary>
        /// Gets PLC subnet mask.
        /// </summary>
        internal static long GetNodeIpSubnetMask(IConfigObject configObject)
        {
            // -1 marks both a null object and a failed read. For a failed read it is returned
            // explicitly, whatever the read produced.
            long ipSubnetMask = -1;
            if (configObject != null)
            {
                var accessCode = new AttributeAccessCode();
                ipSubnetMask = configObject.AttributeAccess.GetAnyAttribute("NodeIPSubnetMask", accessCode, -1L);
                if (!accessCode.IsOkay)
                {
                    return -1;
                }
            }
            return ipSubnetMask;
        }

        /// <summary>
        /// Gets PLC default gateway address.
        /// </summary>
        internal static long GetNodeIPDefaultRouterAddress(IConfigObject configObject)
        {
            // Same pattern as the subnet mask: -1 for a null object or for a read that the access
            // code reports as failed.
            long defaultGatewayAddress = -1;
            if (configObject != null)
            {
                var accessCode = new AttributeAccessCode();
                defaultGatewayAddress = configObject.AttributeAccess.GetAnyAttribute("NodeIPDefaultRouterAddress", accessCode, -1L);
                if (!accessCode.IsOkay)
                {
                    return -1;
                }
            }
            return defaultGatewayAddress;
        }

        /// <summary>
        /// Gets PLC auto-generate station name status.
        /// </summary>
        internal static bool GetPnPnNoSAutoGenerate(IConfigObject configObject)
        {
            // A null object gives false, and false is also the read's fallback.
            bool autoGenerateNameOfStation = false;
            if (configObject != null)
            {
                var accessCode = new AttributeAccessCode();
                autoGenerateNameOfStation = configObject.AttributeAccess.GetAnyAttribute("PnPnNoSAutoGenerate", accessCode, false);
            }
            return autoGenerateNameOfStation;
        }

        /// <summary>
        /// Gets PLC station name.
        /// </summary>
        internal static string GetPnNameOfStation(IConfigObject configObject)
        {
            string pnNameOfStation = string.Empty;
            if (configObject != null)
            {
                var accessCode = new AttributeAccessCode();

                // Example: with PnPnNoSAutoGenerate true the name comes from
                // PnNameOfStationVirtual, otherwise from PnNameOfStation. The access code above
                // serves only the chosen read and is not checked.
                if (GetPnPnNoSAutoGenerate(configObject))
                {
                    pnNameOfStation = configObject.AttributeAccess.GetAnyAttribute("PnNameOfStationVirtual", accessCode, string.Empty);
                }
                else
                {
                    pnNameOfStation = configObject.AttributeAccess.GetAnyAttribute("PnNameOfStation", accessCode, string.Empty);
                }
            }
            return pnNameOfStation;
        }

        /// <summary>
        /// Gets PLC enable access via other path.
        /// </summary>
        internal static bool GetPnPnNoSViaOtherPath(IConfigObject configObject)
        {
            // Same null and fallback handling as GetPnPnNoSAutoGenerate.
            bool pnPnNoSViaOtherPath = false;
            if (configObject != null)
            {
                var accessCode = new AttributeAccessCode();
                pnPnNoSViaOtherPath = configObject.AttributeAccess.GetAnyAttribute("PnPnNoSViaOtherPath", accessCode, false);
            }
            return pnPnNoSViaOtherPath;
        }

        /// <summary>
        /// Gets invariant type name of PLC object, static string which identifies each device uniquely
        /// </summary>
        internal static string GetInvariantTypeName(IConfigBase configObject)
        {
            // Empty string for a null object. The read also falls back to an empty string, and the
            // access code is not checked.
            string catalogEntry = string.Empty;
            if (configObject != null)
            {
                var accessCode = new AttributeAccessCode();
                catalogEntry = configObject.AttributeAccess.GetAnyAttribute("InvariantTypeName", accessCode, string.Empty);
            }
            return catalogEntry;
        }
        /// <summary>
        /// Gets alternative types of PLC CPU.
        /// </summary>
        /// <param name="configObject">Config object.</param>
        internal static string GetNodeAlternativeTypes(IConfigBase configObject)
        {
            string alternativeType = string.Empty;
            if (configObject != null)
            {
                var accessCode = new AttributeAccessCode();
                alternativeType = configObject.AttributeAccess.GetAnyAttribute("NodeAlternativeTypes", accessCode, string.Empty);
            }
            // The ?? turns a null read result into an empty string, so this method never returns
            // null.
            return alternativeType ?? string.Empty;
        }
        /// <summary>
        /// Gets highest station address of PLC PB station.
        /// </summary>
        internal static byte GetNodePartyLineHsa(IConfigObject configObject)
        {
            // A null object gives 0, while a read that the access code reports as failed gives 99.
            // The three byte getters below follow the same pattern.
            byte hsaValue = 0;
            if (configObject != null)
            {
                var accessCode = new AttributeAccessCode();
                hsaValue = configObject.AttributeAccess.GetAnyAttribute("NodePartylineHsa", accessCode, (byte)99);
                if (!accessCode.IsOkay)
                {
                    return 99;
                }
            }
            return hsaValue;
        }

        /// <summary>
        /// Gets baudrate PLC PB station.
        /// </summary>
        internal static byte GetNodePartylineBaudrate(IConfigObject configObject)
        {
            // Same as GetNodePartyLineHsa: 0 for a null object, 99 for a failed read.
            byte baudRate = 0;
            if (configObject != null)
            {
                var accessCode = new AttributeAccessCode();
                baudRate = configObject.AttributeAccess.GetAnyAttribute("NodePartylineBaudrate", accessCode, (byte)99);
                if (!accessCode.IsOkay)
                {
                    return 99;
                }
            }
            return baudRate;
        }

        /// <summary>
        /// Gets highest station address of PLC PB network.
        /// </summary>
        internal static byte GetNetHsa(IConfigObject configObject)
        {
            // Same as GetNodePartyLineHsa, reading NetHsa: 0 for a null object, 99 for a failed
            // read.
            byte hsa = 0;
            if (configObject != null)
            {
                var accessCode = new AttributeAccessCode();
                hsa = configObject.AttributeAccess.GetAnyAttribute("NetHsa", accessCode, (byte)99);
                if (!accessCode.IsOkay)
                {
                    return 99;
                }
            }
            return hsa;
        }

        /// <summary>
        /// Gets baudrate of PLC PB network.
        /// </summary>
        internal static byte GetNetBaudrate(IConfigObject configObject)
        {
            // Same pattern for NetBaudrate: 0 for a null object, 99 for a failed read.
            byte baudRate = 0;
            if (configObject != null)
            {
                var accessCode = new AttributeAccessCode();
                baudRate = configObject.AttributeAccess.GetAnyAttribute("NetBaudrate", accessCode, (byte)99);
                if (!accessCode.IsOkay)
                {
                    return 99;
                }
            }
            return baudRate;
        }

        /// <summary>
        /// Tries to get the operation test commissioning routing.
        /// </summary>
        /// <param name="configObject">Config object.</param>
        /// <param name="result">Operation test commissioning routing value.</param>
        /// <returns>Success/failure.</returns>
        internal static bool TryGetOperationTestCommissioningRouting(IConfigBase configObject, out uint result)
        {
            // result starts at 99, so a null object returns false with 99. After a failed read,
            // result holds whatever GetAnyAttribute gave with the 99 fallback.
            result = 99;
            if (configObject != null)
            {
                var accessCode = new AttributeAccessCode();
                result = configObject.AttributeAccess.GetAnyAttribute("OperationTestCommissioningRouting", accessCode, (uint)99);
                if (accessCode.IsOkay)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets device name as displayed in UI.
        /// </summary>
        internal static string GetNodeNameUi(IConfigBase configObject)
        {
            // An empty string is returned for a null object. Otherwise the read result is returned
            // without checking the access code.
            string deviceName = string.Empty;
            if (configObject != null)
            {
                var attributeAccessCode = new AttributeAccessCode();
                deviceName = configObject.AttributeAccess.GetAnyAttribute("NodeNameUI", attributeAccessCode, string.Empty);
                return deviceName;
            }
            return deviceName;
        }
        
        /// <summary>
        /// Determines the module count in host diagram.
        /// </summary>
        /// <param name="remoteTarget">Remote target.</param>
        /// <param name="moduleCountAttribute">Module count attribute.</param>
        /// <param name="result">Module count.</param>
        /// <returns>Returns True if module count is successfully captured else False.</returns>
        internal static bool TryGetModuleCount(IConfigObject remoteTarget, string moduleCountAttribute, out int result)
        {
            // Unlike the other helpers, this one throws on a null object. An empty attribute name
            // also raises ArgumentNullException rather than ArgumentException.
            if (remoteTarget == null)
            {
                throw new ArgumentNullException(nameof(remoteTarget));
            }

            if (string.IsNullOrEmpty(moduleCountAttribute))
            {
                throw new ArgumentNullException(nameof(moduleCountAttribute));
            }

            var accessCode = new AttributeAccessCode();
            // result is set from the read even when false is returned. 0 is the fallback passed to
            // it.
            result = remoteTarget.AttributeAccess.GetAnyAttribute(moduleCountAttribute, accessCode, 0);
            return accessCode.IsOkay;
        }
    }
}
