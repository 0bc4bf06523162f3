/*
 * Command identifier strings kept in one static class. Most values are dotted identifiers whose
 * prefix names an area, such as Rse, RSE.Scripting, CompileService or LoadService. As public
 * constants, they are copied into calling assemblies at compile time, so callers must be rebuilt
 * when a value changes.
 */
namespace Siemens.Welrator.Rse.Interfaces.StringDefs
{
    public static class StringDefsCommandId
    {
        public const string RseCreate = "Rse.Create";
        public const string RseCreateAlarmClasses = "Rse.CreateAlarmClasses";
        public const string RseUpdateObConfiguration = "Rse.UpdateObConfiguration";
        public const string RSESetDefaultTextForAllMessageTypes = "Rse.SetDefaultTextForAllMessageTypes";
        /// <summary>
        /// The value ends in ForMessageType, not ForOneMessageType; only the value, not the
        /// constant name, reaches callers.
        /// </summary>
        public const string RSESetDefaultTextForOneMessageType = "Rse.SetDefaultTextForMessageType";
        /// <summary>
        /// Unlike the other values here, this one has no dotted prefix.
        /// </summary>
        public const string ArgumentUndoDescription = "RseArgumentUndoDescription";
        public const string RseSetProperty = "Rse.SetProperty";
        public const string ApplicationEditObject = "Application.EditObject";
        public const string CompileServiceCompile = "CompileService.Compile";
        public const string CreateReportSystemErrorSetting = "Hwcn.Scripting.CreateReportSystemErrorSetting";
        public const string ScriptGenerate = "RSE.Scripting.Generate";
        public const string LoadServiceDownload = "LoadService.DownloadEx";
        public const string GetAllComponentSendingMessageIds = "RSE.Scripting.GetAllComponentSendingMessageIds";
        public const string GetAllMessageDisplayClasses = "RSE.Scripting.GetAllMessageDisplayClasses";
        public const string GetAllMessageGroups = "RSE.Scripting.GetAllMessageGroups";
        public const string GetAllMessagePriorities = "RSE.Scripting.GetAllMessagePriorities";
        /// <summary>
        /// The value spells PlaceHolder with a capital H, unlike the constant name and the value of
        /// GetPlaceholderString.
        /// </summary>
        public const string GetAllPlaceholderIds = "RSE.Scripting.GetAllPlaceHolderIds";
        public const string GetPlaceholderString = "RSE.Scripting.GetPlaceholderString";
        public const string GetAllAlarmClasses = "RSE.Scripting.GetAllAlarmClasses";
    }
}
