/*
 * Property adapter names, used as string keys for RSE enabling, block names and numbers, OB
 * configuration, CPU stop behaviour, user block interface mapping and alarm attributes. Each value
 * is a plain identifier. Most values repeat their constant name, but several do not, and some
 * differ from the matching-sounding properties of IRseCpuSettingsData, so compare by value rather
 * than by name.
 */
namespace Siemens.Welrator.Rse.Interfaces.StringDefs
{
    public static class StringDefsPropertyAdapterName
    {
        public const string NetworkFaultsAsMaintenance = "NetworkFaultsAsMaintenance";
        public const string EnableRse = "EnableRse";
        public const string SendHMIMessages = "SendHMIMessages";
        /// <summary>
        /// Unlike EnableRse and SendHMIMessages, this value is not a property name of
        /// IRseCpuSettingsData, whose diagnostic block flag is UseDiagnosticStatusDB.
        /// </summary>
        public const string CreateDiagnosticStatusDB = "CreateDiagnosticStatusDB";
        /// <summary>
        /// The RSE block name and number values carry an Rse prefix that the IRseCpuSettingsData
        /// properties, such as FBBlockName, lack; the diagnostic status DB pair below has no such
        /// prefix.
        /// </summary>
        public const string RseFBBlockName = "RseFBBlockName";
        public const string RseFBBlockNumber = "RseFBBlockNumber";
        public const string RseDBBlockName = "RseDBBlockName";
        public const string RseDBBlockNumber = "RseDBBlockNumber";
        public const string RseGlobalDBBlockName = "RseGlobalDBBlockName";
        public const string RseGlobalDBBlockNumber = "RseGlobalDBBlockNumber";
        public const string RseFCBlockName = "RseFCBlockName";
        public const string RseFCBlockNumber = "RseFCBlockNumber";
        public const string DiagnosticStatusDBName = "DiagnosticStatusDBName";
        public const string DiagnosticStatusDBNumber = "DiagnosticStatusDBNumber";
        public const string EvalDeviceDeactivated = "EvalDeviceDeactivated";
        /// <summary>
        /// The value lacks the For found in the settings property SendAlarmForDeviceDeactivated.
        /// </summary>
        public const string SendAlarmDeviceDeactivated = "SendAlarmDeviceDeactivated";
        public const string OBNumber = "OBNumber";
        public const string OBExists = "OBExists";
        public const string CreateOB = "CreateOB";
        public const string InsertRSECallInOB = "InsertRSECallInOB";
        public const string ErrorClass = "ErrorClass";
        public const string CpuInStop = "CpuInStop";
        public const string EventClass = "EventClass";
        public const string SendAlarm = "SendAlarm";
        public const string Acknowledgement = "Acknowledgement";
        public const string AlarmClass = "AlarmClass";
        public const string AlarmClassPriority = "AlarmClassPriority";
        public const string UserBlockInterfaceMappingRequiered = "UserBlockInterfaceMappingRequiered";
        public const string UserBlockInterfaceDescription = "UserBlockInterfaceDescription";
        public const string UserBlockInterfaceMappedArgumentName = "UserBlockInterfaceMappedArgumentName";
        public const string UserBlockInterfaceTyp = "UserBlockInterfaceTyp";
        public const string UserBlockInterfaceComment = "UserBlockInterfaceComment";
        /// <summary>
        /// These four values match the CpuInStop property names of IRseCpuSettingsData exactly.
        /// </summary>
        public const string CpuInStopByChannelError = "CpuInStopByChannelError";
        public const string CpuInStopByComponentError = "CpuInStopByComponentError";
        public const string CpuInStopByRackError = "CpuInStopByRackError";
        public const string CpuInStopBySubComponentError = "CpuInStopBySubComponentError";

        /// <summary>
        /// These three values match the CoreArrayInt32 properties of the same names in
        /// IRseCpuSettingsData.
        /// </summary>
        public const string OBsToCreate = "OBsToCreate";
        public const string OBNumbersToDeleteRSECall = "OBNumbersToDeleteRSECall";
        public const string OBNumbersToInsertRSECall = "OBNumbersToInsertRSECall";

        /// <summary>
        /// Stamp is lowercase here, unlike the TimeStampOfLastGeneration settings property.
        /// </summary>
        public const string TimestampOfLastGeneration = "TimestampOfLastGeneration";

        public const string RseAlarmCategory = "RseAlarmCategory";
        public const string RseAvailableAlarmInformation = "RseAvailableAlarmInformation";
        public const string RseAlarmText = "RseAlarmText";
        public const string RseInfoText = "RseInfoText";

        public const string RseAlarmClass = "RseAlarmClass";
        public const string RsePriority = "RsePriority";
        public const string RseAcknowledgementGroup = "RseAcknowledgementGroup";
        public const string RseDisplayClass = "RseDisplayClass";

        public const string RseReport = "RseReport";
        public const string RseAcknowledgement = "RseAcknowledgement";

        public const string MessageText = "MessageText";
        public const string InfoText = "InfoText";

        /// <summary>
        /// Class has the same value as AlarmClass above, so the two constants cannot be told apart
        /// by value.
        /// </summary>
        public const string Class = "AlarmClass";
        public const string Priority = "Priority";
        public const string AcknowledgementGroup = "AcknowledgementGroup";
        public const string DisplayClass = "DisplayClass";
        /// <summary>
        /// The constant Reported holds the value AlarmReport, not Reported.
        /// </summary>
        public const string Reported = "AlarmReport";
        public const string MustBeAcknowledged = "MustBeAcknowledged";

        public const string PlaceHolder = "PlaceHolder";
    }
}
