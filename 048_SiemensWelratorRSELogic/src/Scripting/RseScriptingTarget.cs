/*
 * Handles "Common.Create" commands whose "Type" argument equals RseCpuSettingsData.FullName by
 * creating or reusing an RSE CPU settings object for the first command object. IsResponsible and
 * Execute run the same id and type test. Execute wraps the core object and returns its already
 * linked settings object if there is one. Otherwise it builds a create-params initializer from
 * default values and overlays the caller's optional "Initializer" dictionary, renaming external
 * keys to internal attribute names. Attach stores the working context and PreDetach clears it; the
 * remaining interface members return fixed values.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.Rse.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.Rse.Model;
using Siemens.Welrator.RSE.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Rse.Logic.Scripting
{
    /// <summary>
    /// Scripting target implementing Create for RSE instance data.
    /// </summary>
    public class RseScriptingTarget : IDlc, ICommandTarget
    {
        #region Fields

        /// <summary>
        /// Holds the context from Attach until PreDetach; it is null before Attach and after
        /// PreDetach, and WorkingContext returns it as is.
        /// </summary>
        IWorkingContext m_WorkingContext = null;

        #endregion
        #region Properties
        public string ClassName => GetType().FullName;
        public IWorkingContext WorkingContext => m_WorkingContext;

        /// <summary>
        /// Returns default(PreDetachResults) on every read, so the result never depends on any
        /// state of this target.
        /// </summary>
        public PreDetachResults CanUnload
        {
            get { return default(PreDetachResults); }
        }

        #endregion

        #region Methods

        /// <summary> Attach the IDlc to the working context. </summary>
        /// <param name="workingContext">The IWorkingContext param.</param>
        public bool Attach(IWorkingContext workingContext)
        {
            // Any context is accepted, including null, and attaching always reports success.
            m_WorkingContext = workingContext;
            return true;
        }

        public IDlc Clone(IWorkingContext workingContext)
        {
            return null;
        }

        /// <summary> Detach the IDlc from the working context. </summary>
        public void Detach()
        {
        }

        /// <summary>PostAttach to the working context. </summary>
        public void PostAttach()
        {
        }

        /// <summary> PreDetach the IDlc to the working context. </summary>
        public void PreDetach()
        {
            // Clearing happens here, not in Detach, which does nothing, so WorkingContext reads
            // null from PreDetach onward.
            m_WorkingContext = null;
        }

        /// <summary> Returns an empty macro for the command. </summary>
        /// <param name="command">ICommand instance.</param>
        public string CreateMacro(ICommand command)
        {
            return System.String.Empty;
        }

        /// <summary> Execute the requested command </summary>
        /// <param name="command">ICommand instance.</param>
        public CommandResult Execute(ICommand command)
        {
            // Unlike IsResponsible, which returns false for a null command, Execute throws on
            // null.
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            CommandResult result;

            // The string comparison is ordinal and case-sensitive. Any other command id, null
            // Arguments or a different type all fall through to UnHandled.
            if (command.CommandID == "Common.Create")
            {
                if (command.Arguments != null)
                {
                    // A "Type" value that is not a string makes this cast throw
                    // InvalidCastException rather than yield UnHandled.
                    string type = (string)command.Arguments["Type"];

                    if (type == RseCpuSettingsData.FullName)
                    {
                        // The command must carry at least one command object and the first must be
                        // an ICoreObject, otherwise indexing or the cast throws.
                        ICoreObject coreObject = (ICoreObject)command.CommandObjects[0];
                        // "as" gives null when the entry is not a Dictionary<string, object>, and
                        // a null initializer leaves every attribute at its default value.
                        var objectInitializer = command.Arguments["Initializer"] as Dictionary<string, object>;

                        // Handled is reported with whatever instance came back, whether it was
                        // newly created or already linked.
                        IRSECoreObject instanceData = CreateInstanceData(new RSECoreObject(coreObject), objectInitializer);
                        result = new CommandResult(CommandReturnCodes.Handled, instanceData);
                    }
                    else
                    {
                        result = new CommandResult(CommandReturnCodes.UnHandled);
                    }
                }
                else
                {
                    result = new CommandResult(CommandReturnCodes.UnHandled);
                }
            }
            else
            {
                result = new CommandResult(CommandReturnCodes.UnHandled);
            }

            return result;
        }

        /// <summary>
        /// Returns the settings object already linked through the
        /// ControllerTargetDataToRseCpuSettingsData relation when present, in which case the
        /// initializer is ignored entirely; only when no link exists is a new instance created. A
        /// null target yields null.
        /// </summary>
        private static IRSECoreObject CreateInstanceData(IRSECoreObject controllerTarget, Dictionary<string, object> objectInitializer)
        {
            IRSECoreObject result = null;

            if (controllerTarget != null)
            {
                result = controllerTarget.GetLinkedObject(RseCpuSettingsData.InRelations.ControllerTargetDataToRseCpuSettingsData);
                if (result == null)
                {
                    // The CPU family flag is passed through so the default values can differ for
                    // that family.
                    bool is1500ErCpu = controllerTarget.Is1500erCPU;
                    CreateParamsInitializer initializer = SetDefaultValuesInAttributeSet(objectInitializer, is1500ErCpu);
                    CreateParams createParams = new CreateParams();
                    createParams.Initializer = initializer;

                    result = controllerTarget.CreateRseCpuSettingsDataInstance(createParams);
                }
            }

            return result;
        }

        /// <summary> Get description info about the passed command. </summary>
        /// <param name="command">command instance.</param>
        /// <param name="simpleDescription">SimpleDescription output param.</param>
        /// <param name="detailedDescription">DetailedDescription output param.</param>
        /// <param name="tooltipText">ToolTipText output param.</param>
        public void GetDescription(ICommand command,
            out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription,
            out MultiLanguageString tooltipText)
        {
            // The same three fixed texts are returned for every command; the command argument is
            // not inspected.
            simpleDescription = new MultiLanguageString("SimpleDesc");
            detailedDescription = new MultiLanguageString("DetailedDesc");
            tooltipText = new MultiLanguageString("ToolTipText");
        }

        /// <summary> Return the undo behaviour for the passed command. </summary>
        /// <param name="command">command instance.</param>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Every command, whatever its id, is reported with snapshot-based undo.
            return TargetUndoBehavior.FromSnapshot;
        }

        /// <summary>
        /// Repeats the checks in Execute, so any change to the id or type test must be made in both
        /// methods to keep them consistent.
        /// </summary>
        public bool IsResponsible(ICommand command)
        {
            if (command != null)
            {
                if (command.CommandID == "Common.Create")
                {
                    if (command.Arguments != null)
                    {
                        string type = (string)command.Arguments["Type"];

                        if (type == RseCpuSettingsData.FullName)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary> Update the command UI implementation </summary>
        /// <param name="command">The instance to be updated.</param>
        /// <param name="updateUI">The instance of the IUpdateUI interface should be used for reporting UI attributes.</param>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            // Always returns false, and nothing is reported to updateUI.
            return false;
        }

        #endregion

        #region Scripting Extension

        /// <summary>
        /// Sets the default values in the attribute set for the create params.
        /// </summary>
        /// <param name="xIs15xxPLC">if set to <c>true</c> [x is15xx PLC].</param>
        static CreateParamsInitializer SetDefaultValuesInAttributeSet(Dictionary<string, object> objectInitializer, bool xIs15xxPLC)
        {
            // The fixed integer list and the CPU flag are handed to the default-values object
            // unchanged; every default below is read from it.
            IRseCpuSettingsData defaultValues = new BusinessLogic.RseSettingsDefaultValues(new List<int>() { 82, 83, 86 },
                xIs15xxPLC);

            // A capacity of 1 fits the single entry, keyed by the full name of
            // IRseCpuSettingsData, that holds all attribute values.
            CreateParamsInitializer initializer = new CreateParamsInitializer(1);
            // The capacity only pre-sizes the dictionary. The keys added below form the complete
            // set of names that caller entries may overwrite, because the overlay loop ignores
            // keys not already present.
            var innerInit = new Dictionary<string, object>(51);
            initializer.Add(typeof(IRseCpuSettingsData).FullName, innerInit);
            // EnableRse is fixed to true instead of taken from the defaults, yet a caller entry
            // "EnableRse" or "RseEnableRse" can still replace it.
            innerInit.Add("EnableRse", true);
            innerInit.Add("SendHMIMessages", defaultValues.SendHMIMessages);
            innerInit.Add("AutoGenerateAndDownload", defaultValues.AutoGenerateAndDownload);
            innerInit.Add("GenerateByHWCompile", defaultValues.GenerateByHWCompile);

            innerInit.Add("FBBlockName", defaultValues.FBBlockName);
            innerInit.Add("FBBlockNumber", defaultValues.FBBlockNumber);
            innerInit.Add("DBBlockName", defaultValues.DBBlockName);
            innerInit.Add("DBBlockNumber", defaultValues.DBBlockNumber);
            innerInit.Add("GlobalDBBlockName", defaultValues.GlobalDBBlockName);
            innerInit.Add("GlobalDBBlockNumber", defaultValues.GlobalDBBlockNumber);
            innerInit.Add("FCBlockName", defaultValues.FCBlockName);
            innerInit.Add("FCBlockNumber", defaultValues.FCBlockNumber);

            innerInit.Add("ProfibusDPDB", defaultValues.ProfibusDPDB);
            innerInit.Add("PBBlockName", defaultValues.PBBlockName);
            innerInit.Add("PBBlockNumber", defaultValues.PBBlockNumber);

            innerInit.Add("ProfiNetIODB", defaultValues.ProfiNetIODB);
            innerInit.Add("PNBlockName", defaultValues.PNBlockName);
            innerInit.Add("PNBlockNumber", defaultValues.PNBlockNumber);

            innerInit.Add("HMIExportDirectory", defaultValues.HMIExportDirectory);
            innerInit.Add("OBNumbersToInsertRSECall", defaultValues.OBNumbersToInsertRSECall);
            innerInit.Add("OBNumbersToDeleteRSECall", defaultValues.OBNumbersToDeleteRSECall);
            innerInit.Add("OBsToCreate", defaultValues.OBsToCreate);
            innerInit.Add("ExportAfterGeneration", defaultValues.ExportAfterGeneration);
            innerInit.Add("ExportDirectory", defaultValues.ExportDirectory);

            innerInit.Add("CpuInStopByChannelError", defaultValues.CpuInStopByChannelError);
            innerInit.Add("CpuInStopByComponentError", defaultValues.CpuInStopByComponentError);
            innerInit.Add("CpuInStopByRackError", defaultValues.CpuInStopByRackError);
            innerInit.Add("CpuInStopBySubComponentError", defaultValues.CpuInStopBySubComponentError);

            innerInit.Add("CallUserBlock", defaultValues.CallUserBlock);
            innerInit.Add("UserFBBlockName", defaultValues.UserFBBlockName);
            innerInit.Add("UserFBBlockNumber", defaultValues.UserFBBlockNumber);
            innerInit.Add("UserDBBlockName", defaultValues.UserDBBlockName);
            innerInit.Add("UserDBBlockNumber", defaultValues.UserDBBlockNumber);

            innerInit.Add("UserBlockInterfaceArguments", defaultValues.UserBlockInterfaceArguments);

            innerInit.Add("MessageBufferSize", defaultValues.MessageBufferSize);
            innerInit.Add("MessagesPerCycle_1", defaultValues.MessagesPerCycle_1);
            innerInit.Add("MessagesPerCycle_2", defaultValues.MessagesPerCycle_2);
            innerInit.Add("MessagesPerCycle_3", defaultValues.MessagesPerCycle_3);
            innerInit.Add("AlarmBufferSizeCalculated", defaultValues.AlarmBufferSizeCalculated);

            innerInit.Add("UseDiagnosticStatusDB", defaultValues.UseDiagnosticStatusDB);
            innerInit.Add("DiagnosticStatusDBName", defaultValues.DiagnosticStatusDBName);
            innerInit.Add("DiagnosticStatusDBNumber", defaultValues.DiagnosticStatusDBNumber);

            innerInit.Add("EvalDeviceDeactivated", defaultValues.EvalDeviceDeactivated);
            innerInit.Add("SendAlarmForDeviceDeactivated", defaultValues.SendAlarmForDeviceDeactivated);

            // Timestamp attributes are seeded as well, which makes them overridable through the
            // initializer like any other key.
            innerInit.Add("TimeStampOfLastGeneration", defaultValues.TimeStampOfLastGeneration);
            innerInit.Add("TimeStampOfLastFB", defaultValues.TimeStampOfLastFB);
            innerInit.Add("TimeStampOfLastFC", defaultValues.TimeStampOfLastFC);
            innerInit.Add("TimeStampOfLastDB", defaultValues.TimeStampOfLastDB);
            innerInit.Add("TimeStampsOfLastGlobalDBs", defaultValues.TimeStampsOfLastGlobalDBs);
            innerInit.Add("TimeStampOfLastProfibusDPDB", defaultValues.TimeStampOfLastProfibusDPDB);
            innerInit.Add("TimeStampOfLastProfiNetIODB", defaultValues.TimeStampOfLastProfiNetIODB);

            // Each caller entry is first mapped to an internal key and then written only if that
            // key was seeded above; entries that map to no known key are dropped without an error.
            if (objectInitializer != null)
            {
                foreach (var entry in objectInitializer)
                {
                    var key = entry.Key;
                    var value = entry.Value;
                    // Worked examples: "RseAlarmBufferSize" becomes "MessageBufferSize",
                    // "CreateProfiNetIODB" becomes "ProfiNetIODB", and "RseFBBlockName" reaches
                    // the default branch and becomes "FBBlockName".
                    switch (key)
                    {
                        case "CreateDiagnosticStatusDB":
                            key = "UseDiagnosticStatusDB";
                            break;
                        case "CreateProfiNetIODB":
                            key = "ProfiNetIODB";
                            break;
                        case "CreateProfibusDPDB":
                            key = "ProfibusDPDB";
                            break;
                        case "OBNumbersToInsertRSECall":
                        case "OBsToCreate":
                            // These two keys keep their names, but their values must be int[] and
                            // are wrapped in CoreArrayInt32; a value of another type makes the
                            // cast throw.
                            value = new Siemens.Automation.ObjectFrame.CoreArrayInt32((int[])entry.Value);
                            break;
                        case "RseAlarmBufferSize":
                            key = "MessageBufferSize";
                            break;
                        case "RseAlarmPerCycleHighBufferLoad":
                            key = "MessagesPerCycle_3";
                            break;
                        case "RseAlarmPerCycleLowBufferLoad":
                            key = "MessagesPerCycle_1";
                            break;
                        case "RseAlarmPerCycleMediumBufferLoad":
                            key = "MessagesPerCycle_2";
                            break;
                        case "RseErrorMessageCallsUserBlock":
                            key = "CallUserBlock";
                            break;
                        case "SendAlarmDeviceDeactivated":
                            key = "SendAlarmForDeviceDeactivated";
                            break;
                        default:
                            // Strips the three-character "Rse" prefix, so "RseExportDirectory"
                            // maps to "ExportDirectory". A key without the prefix, such as
                            // "ExportDirectory" itself, is used unchanged.
                            if (DnnModule.StartsWithInvariantCulture(key, "Rse"))
                            {
                                key = key.Substring(3);
                            }
                            break;
                    }
                    if (innerInit.ContainsKey(key))
                    {
                        // The indexer overwrites the value. When two caller keys map to the same
                        // attribute, for example "RseAlarmBufferSize" and "MessageBufferSize", the
                        // one enumerated last wins.
                        innerInit[key] = value;
                    }
                }
            }
            return initializer;
        }

        /// <summary>Dummy class, whose only purpose is to create a short, readable data type name</summary>
        sealed class CreateParamsInitializer : Dictionary<string, Dictionary<string, object>>
        {
            public CreateParamsInitializer() : base()
            {
            }

            /// <summary>
            /// Used with capacity 1 by SetDefaultValuesInAttributeSet, which adds exactly one
            /// entry.
            /// </summary>
            public CreateParamsInitializer(int capacity) : base(capacity)
            {
            }
        }
        #endregion
    }
}
