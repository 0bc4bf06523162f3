using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
    /// <summary>
    /// Class DocumentHandlerException, inherits from UserException
    /// </summary>
    [Serializable]
    class DocumentHandlerException : UserException
    {
        ///<summary>
        /// Id of service used as 1st constructor parameter for exceptions
        ///</summary>
        private const string c_ServiceId = "FeedbackOpenness";
        ///<summary>
        /// Id of service used as 1st constructor parameter for exceptions from the library
        ///</summary>
        public const string c_LibraryOpnsFeedbackServiceId = "Siemens.Automation.CommonServices.Library.Openness";
        ///<summary>
        /// Id of invalid xml message used as constructor parameter for exceptions
        ///</summary>
        internal const string c_InvalidXmlMessageId = "Openness_FeedBack_InvalidXMLWithInfo";
        ///<summary>
        /// Id of directory parmater is null message used as constructor parameter for exceptions
        ///</summary>
        internal const string c_DirectoryParameterIsNull = "Opns_DirectoryParameterIsNull";
        ///<summary>
        /// Id of relative path not supported message used as constructor parameter for exceptions
        ///</summary>
        internal const string c_RelativePathNotSupported = "Opns_RelativePathNotSupported";
        ///<summary>
        /// Id of directory does not exist message used as constructor parameter for exceptions
        ///</summary>
        internal const string c_DirectoryNotExist = "Openness_GenerateASCII_DirectoryNotExist";
        ///<summary>
        /// Id of FileNotExist message used as constructor parameter for exceptions
        ///</summary>
        internal const string c_FileNotExist = "Openness_FeedBack_FileNotExist";
        ///<summary>
        /// Id of version number is invalid message used as constructor parameter for exceptions
        ///</summary>
        internal const string c_VersionNumberIsInvalid = "Openness_FeedBack_VersionNumberIsInvalid";
        ///<summary>
        /// Id of version has in-work state message used as constructor parameter for exceptions
        ///</summary>
        internal const string c_VersionHasInWorkState = "Openness_FeedBack_VersionHasInWorkState";
        ///<summary>
        /// Id of document has invalid format message used as constructor parameter for exceptions
        ///</summary>
        internal const string c_InvalidDocumentFormat = "Openness_FeedBack_InvalidDocumentFormat";
        ///<summary>
        /// Id of export format not supported message used as constructor parameter for exceptions
        ///</summary>
        internal const string c_NotSupportedDocumentFormat = "Openness_Feedback_NotSupportedExportFormat";
        ///<summary>
        /// Id of File already exists message used as constructor parameter for exceptions
        ///</summary>
        internal const string c_FileAlreadyExist = "Openness_Feedback_FileAlreadyExist";
        ///<summary>
        /// Id of Multiple mandatory file extensions message used as constructor parameter for exceptions:
        /// e.g. *.cpp and *.cs would be mandatory
        ///</summary>
        internal const string c_MultiplemandatoryFileExtension = "Openness_Feedback_MultipleMandatoryFileExtensions";
        /// <summary>
        /// Id of TooLong Directory Or FileName message used as constructor parameter for exceptions
        /// </summary>
        internal const string TooLongDirectoryOrFileName = "Openness_Fbk_ExportDocumentTooLongDirectoryOrFileName";
        /// <summary>
        /// Id of FileContentIsNotCompatible message used as constructor parameter for exceptions
        /// </summary>
        internal const string c_FileContentIsNotCompatible = "Openness_Feedback_FileContentIsNotCompatible";
        /// <summary>
        /// Id of NotAllowedForSimaticSD message used as constructor parameter for exceptions
        /// </summary>
        internal const string c_NotAllowedForSimaticSDExport = "Openness_FeedBack_NotAllowedForSimaticSDExport";
        /// <summary>
        /// Id of ImportNotAllowedForClassicCpu message used as constructor parameter for exceptions
        /// </summary>
        internal const string c_ImportNotAllowedForClassicCpu = "Openness_FeedBack_ImportNotAllowedForClassicCpuSimaticSD";

        /// <summary>
        /// The feedback service whose catalog holds the messages above (the importers name it).
        /// </summary>
        internal const string OfflineMessageCatalog = c_ServiceId;


        /// <summary>
        /// Constructor 1
        /// </summary>
        /// <param name="serviceId">serviceId</param>
        /// <param name="messageId">messageId</param>
        /// <param name="messageParameters">message parameters</param>
        internal DocumentHandlerException(string serviceId, string messageId, params Siemens.Automation.Basics.MultilingualText[] messageParameters)
            : base(serviceId, messageId, messageParameters)
        {
        }

        /// <summary>
        /// Constructor 2
        /// </summary>
        /// <param name="innerException">inner exception</param>
        /// <param name="serviceId">serviceId</param>
        /// <param name="messageId">messageId</param>
        /// <param name="messageParameters">message parameters</param>
        internal DocumentHandlerException(Exception innerException, string serviceId, string messageId, params Siemens.Automation.Basics.MultilingualText[] messageParameters)
            : base(serviceId, messageId, messageParameters, innerException)
        {
        }

        /// <summary>
        /// Constructor 3
        /// </summary>
        /// <param name="messageId">messageId</param>
        internal DocumentHandlerException(string messageId)
            : base(c_ServiceId, messageId, (Siemens.Automation.Basics.MultilingualText[])null)
        {
        }

        /// <summary>
        /// Constructor 4
        /// </summary>
        /// <param name="serializationInfo">serializationInfo</param>
        /// <param name="streamingContext">streamingContext</param>
        internal DocumentHandlerException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }
    }
}
