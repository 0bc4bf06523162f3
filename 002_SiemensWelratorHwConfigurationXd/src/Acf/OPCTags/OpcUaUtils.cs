/*
 * Helpers for OPC UA export: they write strings into a blob with UTF-8 byte-length prefixes, read
 * settings through the settings service, decide whether a tag or DB member is exportable by its
 * data type, and log feedback messages. Every feedback message built here carries the device name
 * and the object name as its first two text parameters, followed by any caller parameters. The
 * write and show helpers both use the default feedback context and the service id constant, and
 * differ only in display strategy.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    internal static class OpcUaUtils
    {
        /// <summary>
        /// Setting paths and the default export file name ending.
        /// </summary>
        public const string s_DebugSwitch = "Hwcn-XddBusinessLogic/OpcUa/DebugSwitch";
        public const string s_TiaExportPath = "General/Application/DataExportStorageLocation";
        public const string s_DefaultLastFilePart = "OPCUA.xml";

        /// <summary>
        /// Service id used by both feedback helpers; the message ids below are passed to them as
        /// messageId.
        /// </summary>
        public const string s_FeedBackServiceId = "CpOpcFeedbackServiceId";
        public const string s_OpcExportSuccess = "OPCUA_EXPORT_SUCCESSFUL";
        public const string s_OpcExportInconsistency = "OPCUA_EXPORT_INCONSISTENCY";
        public const string s_OpcExportError = "OPCUA_EXPORT_ERROR";
        public const string s_OpcExportPathTooLong = "OPCUA_EXPORT_Path_Too_Long";
        public const string s_OpcExportDirNotFound = "OPCUA_EXPORT_Dir_Not_Found";
        public const string s_OpcExportDbNeedSoftwareCompile = "OPCUA_EXPORT_Db_Need_Software_Compile";

        /// <summary>
        /// Write a byte array into the blob creator with string length prefix.
        /// </summary>
        public static void SerializeString(BlobCreator blobCreator, string name)
        {
            // The prefix counts UTF-8 bytes, not characters, so a character such as "ä" adds two
            // to the length.
            byte[] nameArray = Encoding.UTF8.GetBytes(name);
            int len = nameArray.Length;
            // Lengths below 255 use one byte; 255 to 65534 use marker 0xff plus a ushort; anything
            // larger uses 0xff, 0xffff, then an int. A length of exactly 255 takes the second
            // branch, e.g. it is written as 0xff followed by ushort 255.
            if(len < 0xff)
            {
                blobCreator.SerializeByte(Convert.ToByte(len));
            }
            else if (len < 0xffff)
            {
                blobCreator.SerializeByte(0xff);
                blobCreator.SerializeUShort((ushort)len);
            }
            else
            {
                blobCreator.SerializeByte(0xff);
                blobCreator.SerializeUShort(0xffff);
                blobCreator.SerializeInt(len);
            }
            blobCreator.SerializeByteArray(nameArray);
        }

        /// <summary>
        /// Write a byte array into the blob creator with string length prefix as a array of bytes.
        /// </summary>
        /// <param name="blobCreator">Target blob creator</param>
        /// <param name="name">String</param>
        public static void SerializeStringAsArray(BlobCreator blobCreator, string name)
        {
            byte[] nameArray = Encoding.UTF8.GetBytes(name);
            int len = nameArray.Length;
            // Always starts with a ushort; 65535 or more is marked by 0xffff followed by the
            // length as a uint, e.g. 70000 becomes 0xffff, 70000.
            if (len < 0xffff)
            {
                blobCreator.SerializeUShort((ushort)len);
            }
            else
            {
                blobCreator.SerializeUShort(0xffff);
                blobCreator.SerializeUInt((uint)len);
            }
            blobCreator.SerializeByteArray(nameArray);
        }

        /// <summary>
        /// Get a setting value by core object
        /// </summary>
        public static void GetSetting<SettingValueType>(ICoreObject coreObject, string settingsName, ref SettingValueType settingsValue)
        {
            // The result of the try call is discarded, so callers cannot tell from this method
            // whether a value was read.
            SettingsServiceUtilities.TryGetSettingValue(coreObject, settingsName, ref settingsValue);
        }

        /// <summary>
        /// Check if a tag's data type is supported by OPC UA
        /// </summary>
        public static bool IsTagSupportedByOpcUa(IBLTag tag, System.Collections.Generic.IList<string> supportedDataTypes)
        {
            // A tag with no data type counts as supported rather than being filtered out.
            if (tag.DataType == null)
            {
                return true;
            }
            // Entries in supportedDataTypes must match the data type Id formatted with the
            // invariant culture.
            return supportedDataTypes.Contains(tag.DataType.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Check if a DB tag's data type is supported by OPC UA
        /// </summary>
        public static bool IsDbTagSupportedByOpcUa(StructureItemWrapper dbMemberStructureItem, System.Collections.Generic.IList<string> supportedDataTypes)
        {
            // As for plain tags, a member without a data type counts as supported.
            if (dbMemberStructureItem.DataType == null)
            {
                return true;
            }
            // The check uses the operand type's text, not the data type Id used for plain tags.
            if (supportedDataTypes.Contains(dbMemberStructureItem.GetOperandType(null).ToString(System.Globalization.CultureInfo.InvariantCulture)))
            {
                return true;
            }

            return false;
        }

        public static void SetFeedbackMessage(IConfigObject configObject, IFeedbackContext ctx, string feedBackServiceId, string msgId, DisplayStrategy displayStrategy, params string[] parameters)
        {
            // Caller parameters therefore start at index 2 of the message text parameters.
            object[] textParams = new object[] { AttributeUtilities.GetName(NavigationUtilities.GetDevice(configObject)), AttributeUtilities.GetName(configObject) };
            if (parameters != null)
            {
                // Appends the caller parameters after the two names, e.g. two parameters give four
                // entries: device, object, p1, p2. With null parameters only the two names are
                // passed.
                int index = textParams.Length;
                Array.Resize(ref textParams, index + parameters.Length);
                parameters.CopyTo(textParams, index);
            }
            ctx.Log(feedBackServiceId, msgId, displayStrategy, new MessageCellParameters(null, textParams));
        }

        public static void WriteFeedBackMessage(IConfigObject configObject, string messageId, string defaultFileName)
        {
            // defaultFileName is passed as one params element, so it always fills text parameter
            // 2, even when it is null.
            SetFeedbackMessage(configObject, configObject.ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext, s_FeedBackServiceId, messageId, DisplayStrategy.Write | DisplayStrategy.Show | DisplayStrategy.Log, defaultFileName);
        }
        
        public static void ShowFeedBackMessage(IConfigObject configObject, string messageId, string defaultFileName)
        {
            // Same as WriteFeedBackMessage but only shown, not written or logged.
            SetFeedbackMessage(configObject, configObject.ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext, s_FeedBackServiceId, messageId, DisplayStrategy.Show, defaultFileName);
        }
    }
}
