#region Using Directives
using System;
#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// PLTargetNames class.
    /// <br/>
    /// This class stores all BusinessLogic property path names.
    /// </summary>
    public class PropertyAdapterNames
    {
        /// <summary>
        /// Maximum Cycle Load for the Motion Task added via library
        /// </summary>
        public const string s_LahMaxCycleLoad = "PlcLanguages.BlockLogic.Block.SMC.LahMaxCycleLoad";
        /// <summary>
        /// Maximum Cycle Load for the Opns Motion Task
        /// </summary>
        public const string s_OpnsLahMaxCycleLoad = "PlcLanguages.BlockLogic.Block.SMC.Opns.LahMaxCycleLoad";
        /// <summary>
        /// Core affinity for the Motion Task added via library
        /// </summary>
        public const string s_LahCore = "PlcLanguages.BlockLogic.Block.SMC.LahCore";
        /// <summary>
        /// Core affinity for the CAM Motion Task
        /// </summary>
        public const string s_CamCore = "PlcLanguages.BlockLogic.Block.SMC.CamCore";
        /// <summary>
        /// If there is only one task at a priority level, enable/disable all MC-functions of the task to be executed on cores according to their core affinity
        /// </summary>
        public const string s_OpnsEnableMultiCoreOptimization = "PlcLanguages.BlockLogic.Block.SMC.Opns.EnableMultiCoreOptimization";
        /// <summary>
        /// Corresponding motion tasks
        /// </summary>
        public const string s_MotionTasks = "PlcLanguages.BlockLogic.Block.SMC.MotionTasks";
        /// <summary>
        /// Allows a task that assumes the cyclic interrupt to distribute its processing over several cores while maintaining the runtime
        /// </summary>
        public const string s_OpnsEnableDistributeRealTimeCalculation = "PlcLanguages.BlockLogic.Block.SMC.Opns.DistributeRealTimeCalculation";

        /// <summary>
        /// The SPLNamespacePropertyName - used in blocks
        /// </summary>
        public const string SplNamespacePropertyName = "PlcLanguages.BlockLogic.Block.SplNamespace";

        /// <summary>
        /// The SPLNamespacePropertyName - used in udts
        /// </summary>
        public const string UdtNamespacePropertyName = "PlcLanguages.BlockLogic.PLCDatatype.SplNamespace";

        /// <summary>
        /// The namespace extender property name
        /// </summary>
        public const string NameExtensionPropertyName = "PlcLanguages.BlockLogic.PLCDatatype.NameExtension";

        /// <summary>
        /// OfNumber property adapter name.
        /// </summary>
        public const string s_OfNumberPropertyName = "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfNumber";

        /// <summary>
        /// The "Instance of type" adapter name.
        /// </summary>
        public const string s_InstanceOfTypePropertyName = "PlcLanguages.BlockLogic.DataBlock.InstanceTypeName";
        /// <summary>
        /// The "Instance of type" adapter name.
        /// </summary>
        public const string s_InstanceOfTypeShortPropertyName = "InstanceOfType";

        /// <summary>
        /// The "Of type" adapter name.
        /// </summary>
        public const string s_OfTypePropertyName = "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfType";
        /// <summary>
        /// The "Of type" adapter name.
        /// </summary>
        public const string s_OfTypeShortPropertyName = "OfType";

        /// <summary>
        /// The error handling of the block option.
        /// </summary>
        public const string s_BlockLocalErrorHandlingPropertyName = "PlcLanguages.BlockLogic.PlusCodeBlock.IExpandoInformationData.BlockLocalErrorHandling";

        /// <summary>
        /// The IsPLC DB property.
        /// </summary>
        public const string s_IsPLCDBPropertyName = "PlcLanguages.BlockLogic.DataBlock.IsPLCDB";

        /// <summary>
        /// The IsMultiinstanceCapable Code block property.
        /// </summary>
        public const string s_MultiinstanceCapabilityPropertyName = "PlcLanguages.BlockLogic.CodeBlock.IExpandoInformationData.MultiinstanceCapability";

        /// <summary>
        /// The Unlinked property.
        /// </summary>
        public const string s_UnlinkedPropertyName = "PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.Unlinked";

        /// <summary>
        /// The IsWriteProtectedInAS DB property.
        /// </summary>
        public const string s_IsWriteProtectedInASDbPropertyName = "PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.IsWriteProtectedInAS";
        /// <summary>
        /// The IsWriteProtectedInAS+ DB property.
        /// </summary>
        public const string s_IsWriteProtectedInASPlusDbPropertyName = "PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.IsWriteProtectedInAS";

        /// <summary>
        /// The DBAccessibleFromOPCUA property.
        /// </summary>
        public const string s_DBAccessibleFromOPCUA = "PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.DBAccessibleFromOPCUA";

        /// <summary>
        /// The DBAccessibleFromWebserver property.
        /// </summary>
        public const string s_DBAccessibleFromWebserver = "PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.DBAccessibleFromWebserver";


        /// <summary>
        /// The ImplicitRegisterPassing property.
        /// </summary>
        public const string s_ImplicitRegisterPassingPropertyName = "PlcLanguages.BlockLogic.PlusCodeBlock.ImplicitRegisterPassing";

        /// <summary>
        /// The IecCheck property in target blocks.
        /// </summary>
        public const string s_IecCheckPropertyName = "PlcLanguages.BlockLogic.CodeBlock.IecCheck";

        /// <summary>
        /// The EnableVariableReadback property in target blocks.
        /// </summary>
        public const string s_EnableVariableReadbackPropertyName = "PlcLanguages.BlockLogic.Block.EnableVariableReadback";

        /// <summary>
        /// The BlockApearance property in target blocks.
        /// </summary>
        public const string s_BlockAppearancePropertyName = "PlcLanguages.BlockLogic.Block.BlockAppearance";

        /// <summary>
        /// The AutoNumber property in the targets.
        /// </summary>
        public const string s_AutoNumberPropertyName = "PlcLanguages.BlockLogic.Block.AutoNumber";

        /// <summary>
        /// The OfSystemLibElement property in the targets.
        /// </summary>
        public const string s_OfSystemLibElementPropertyName = "PlcLanguages.BlockLogic.Block.OfSystemLibElement";

        /// <summary>
        /// The OfVersion property in the targets.
        /// </summary>
        public const string s_OfSystemLibVersionPropertyName = "PlcLanguages.BlockLogic.Block.OfSystemLibVersion";

        /// <summary>
        /// The OBConstantName property in the targets.
        /// </summary>
        public const string s_OBConstantName = "PlcLanguages.BlockLogic.PlusCodeBlock.OB_ConstantName";

        /// <summary>
        /// Event Class of event OB 82.
        /// </summary>
        public const string s_EventClass = "PlcLanguages.BlockLogic.PlusCodeBlock.OB_EventClass";

        /// <summary>
        /// The ProcessImagePartNumber property in the targets.
        /// </summary>
        public const string s_ProcessImagePartNumber = "PlcLanguages.BlockLogic.Block.OpnsUIntPip";

        /// <summary>
        /// The PriorityNumber property in the targets.
        /// </summary>
        public const string s_PriorityNumber = "PlcLanguages.BlockLogic.Block.Priority";

        /// <summary>
        /// The TaskGroupName property in the targets
        /// </summary>
        public const string s_TaskGroupName = "PlcLanguages.BlockLogic.Block.TaskGroupName";

        /// <summary>
        /// The TransformationDBNumber property in the targets.
        /// </summary>
        public const string s_TransformationDBNumber = "PlcLanguages.BlockLogic.Block.TransformationDBNumber";

        /// <summary>
        /// The number of events to be queued for OB's.
        /// </summary>
        public const string s_EventsToBeQueued = "PlcLanguages.BlockLogic.Block.MaxBufferedEvents";

        /// <summary>
        /// The ReportEvents property for OB's.
        /// </summary>
        public const string s_ReportEvents = "PlcLanguages.BlockLogic.Block.ReportEvents";

        /// <summary>
        /// Is Timeerrors enabled.
        /// </summary>
        public const string s_EnableTimeError = "PlcLanguages.BlockLogic.Block.TimeError";

        /// <summary>
        /// Count of unforeseeable events for an OB with time error.
        /// </summary>
        public const string s_EventThresholdForTimeError = "PlcLanguages.BlockLogic.Block.Threshold";

        /// <summary>
        /// Cyclic Time of an cyclic OB in milliseconds.
        /// </summary>
        public const string s_CyclicTime = "PlcLanguages.BlockLogic.PlusCodeBlock.CyclicTimeOpns";

        /// <summary>
        /// Phase offset of an cyclic OB in milliseconds.
        /// </summary>
        public const string s_PhaseOffset = "PlcLanguages.BlockLogic.PlusCodeBlock.PhaseShiftOpns";

        /// <summary>
        /// Version string for a version that is not defined.
        /// </summary>
        public const string s_NotDefinedVersionString = "0.0.0.0";

        /// <summary>
        /// Application Cycle of a Synchronous OB in milliseconds.
        /// </summary>
        public const string s_ApplicationCycle = "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronApplicationCycle";

        /// <summary>
        /// Automatic Minimum of a Synchronous OB.
        /// </summary>
        public const string s_AutomaticMinimum = "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronAutomaticMinimum";

        /// <summary>
        /// Delay Time of a Synchronous OB in milliseconds.
        /// </summary>
        public const string s_DelayTime = "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDelayTime";

        /// <summary>
        /// Number of an block.
        /// </summary>
        public const string s_Number = "Siemens.Simatic.Lang.Model.Blocks.IGeneralBlockSourceData.Number";

        /// <summary>
        /// Start date of a time of day OB.
        /// </summary>
        public const string s_StartDate = "PlcLanguages.BlockLogic.Block.TimeOfDayStartDate";

        /// <summary>
        /// Time of day of a time of day OB.
        /// </summary>
        public const string s_TimeOfDay = "PlcLanguages.BlockLogic.Block.TimeOfDayTimeOfDay";

        /// <summary>
        /// Time mode of a time of day OB.
        /// </summary>
        public const string s_TimeMode = "PlcLanguages.BlockLogic.Block.TimeOfDayLocalSystem";

        /// <summary>
        /// Execution of a time of day OB.
        /// </summary>
        public const string s_Execution = "PlcLanguages.BlockLogic.Block.TimeOfDayExecution";

        /// <summary>
        /// CycleTimeDistributedIO.
        /// </summary>
        public const string s_CycleTimeDistributedIO = "PlcLanguages.BlockLogic.Block.SMC.SyncBusCycleTime";

        /// <summary>
        /// CyclicApplicationCycleTime.
        /// </summary>
        public const string s_CyclicApplicationCycleTime = "PlcLanguages.BlockLogic.Block.SMC.CyclicCycleTime";
        /// <summary>
        /// SyncApplicationCycleTime.
        /// </summary>
        public const string s_SyncApplicationCycleTime = "PlcLanguages.BlockLogic.Block.SMC.SyncCycleTime";

        /// <summary>
        /// Factor of distributed IO.
        /// </summary>
        public const string s_Factor = "PlcLanguages.BlockLogic.Block.SMC.SyncBusCycleFactorOpns";

        /// <summary>
        /// Distributed IO.
        /// </summary>
        public const string s_DistributedIO = "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIO";

        /// <summary>
        /// DistributedIO in SMC.
        /// </summary>
        public const string s_DistributedIOSMC = "PlcLanguages.BlockLogic.Block.SMC.DistributedIOAsString";

        /// <summary>
        /// Data Exchange Mode of a Synchronous OB.
        /// </summary>
        public const string s_DataExchangeMode = "PlcLanguages.BlockLogic.Block.SMC.EventTypeAsOBDataExchangeMode";

        /// <summary>
        /// Name of an arbitrary Core Object
        /// </summary>
        public const string s_Name = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";

        /// <summary>
        /// Author of an arbitrary Core Object
        /// </summary>
        public const string s_Author = "Siemens.Automation.ObjectFrame.ICoreAttributes.Author";

        /// <summary>
        /// Namespace of an arbitrary Core Object
        /// </summary>
        public const string s_DefaultNamespace = "Siemens.Simatic.Lang.Model.ProgUnit.IGeneralUnitData.DefaultNamespace";

        /// <summary>
        /// The Isochron distributed IO number property.
        /// </summary>
        public const string s_DistributedIONumber = "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIONumber";

        /// <summary>
        /// The retentivity property in the targets.
        /// </summary>
        public const string s_Retentivity = "PlcLanguages.BlockLogic.Block.Retentivity";

        /// <summary>
        /// The InitialValueAcquisition property in the targets.
        /// </summary>
        public const string s_InitialValueAcquisition = "PlcLanguages.BlockLogic.ProDiagProperties.Openness.InitialValueAcquisition";
        /// <summary>
        /// The InitialValueAcquisition short property in the targets.
        /// </summary>
        public const string s_InitialValueAcquisitionShortPropName = "InitialValueAcquisition";
                
        /// <summary>
        /// The ProDiagVersion property in the targets.
        /// </summary>
        public const string s_ProDiagVersion = "PlcLanguages.BlockLogic.ProDiagProperties.Openness.ProDiagVersion";
        /// <summary>
        /// The ProDiagVersion short property in the targets.
        /// </summary>
        public const string s_ProDiagVersionShortPropName = "ProDiagVersion";

        /// <summary>
        /// The UseCentralTimeStamp property in the targets.
        /// </summary>
        public const string s_UseCentralTimeStamp = "PlcLanguages.BlockLogic.ProDiagProperties.Openness.UseCentralTimeStamp";
        /// <summary>
        /// The UseCentralTimeStamp short property in the targets.
        /// </summary>
        public const string s_UseCentralTimeStampShortPropName = "UseCentralTimeStamp";

        /// <summary>
        /// The Opns property name to set the generation of zero enable output to false automatically
        /// </summary>
        public const string s_SetENOAutomaticallyOpnsShortPropName = "SetENOAutomatically";
        /// <summary>
        /// The TargetProperty name to write the flag set generation of zero enable output to false automatically to the target.
        /// </summary>
        public const string s_SetENOAutomaticallyLongPropName = "PlcLanguages.BlockLogic.BRIVOBEXProperties.SetFlagAutomatically";

        /// <summary>
        /// The Opns property name to set the generation of zero enable output to false automatically
        /// </summary>
        public const string s_SetENOAutomaticallyOpnsLongPropName = "Siemens.Simatic.Lang.Openness.DOL.BRIVOBEX.PropertyAdapters.SetFlagAutomatically";

        /// <summary>
        /// The element accessibility property name.
        /// </summary>
        public const string s_UnitAccessibilityPropName = "IUnitCodeElementExt.ElementAccess";

        /// <summary>
        /// The element accessibility Opns property name.
        /// </summary>
        public const string s_UnitAccessibilityOpnsLongPropName = "Siemens.Simatic.Lang.Openness.DOL.Units.PropertyAdapters.IUnitCodeElementExt.ElementAccess";

        /// <summary>
        /// The element accessibility Opns property name for tag tables.
        /// </summary>
        public const string s_UnitAccessibilityOpnsLongPropNameTagTable = "IUnitCodeElementExt.Openness.ElementAccess";

        /// <summary>
        /// The assigned proDiagFB Opns property name.
        /// </summary>
        public const string s_AssignedProDiagFBOpnsLongPropNameTag = "Siemens.Simatic.Lang.Openness.AssignedProDiagFB";
        /// <summary>
        /// The assigned proDiagFB property name.
        /// </summary>
        public const string s_AssignedProDiagFB = "AssignedProDiagFB";
        /// <summary>
        /// Supervisions.
        /// </summary>
        public const string s_Supervisions = "Supervisions";

        /// <summary>
        /// The accecssibility Opns short property name.
        /// </summary>
        public const string s_UnitAccessibilityOpnsShortPropName = "Access";
        /// <summary>
        /// The unit namespace Opns short property name.
        /// </summary>
        public const string s_UnitNamespaceOpnsShortPropName = "Namespace";

        /// <summary>
        /// The Opns property name to check array limits.
        /// </summary>
        public const string s_CheckArrayLimitsOpnsShortPropName = "CheckArrayLimits";

        /// <summary>
        /// The TargetProperty name to write the check array limits flag to the target.
        /// </summary>
        public const string s_CheckArrayLimitsLongPropName = "PlcLanguages.BlockLogic.BRIVOBEXProperties.MonitorArrayLimits";

        /// <summary>
        /// The Opns property name to check array limits.
        /// </summary>
        public const string s_CheckArrayLimitsOpnsLongPropName = "Siemens.Simatic.Lang.Openness.DOL.BRIVOBEX.PropertyAdapters.MonitorArrayLimits";


        /// <summary>
        /// The Opns property name for the extended status.
        /// </summary>
        public const string s_ExtendedStatusOpnsShortPropName = "ExtendedStatus";


        /// <summary>
        /// The TargetProperty name to write the extendend status flag to the target.
        /// </summary>
        public const string s_ExtendedStatusLongPropName = "PlcLanguages.BlockLogic.BRIVOBEXProperties.CreateExtendedDebug";

        /// <summary>
        /// The Opns property name to write the extendend status flag to the target.
        /// </summary>
        public const string s_ExtendedStatusOpnsLongPropName = "Siemens.Simatic.Lang.Openness.DOL.BRIVOBEX.PropertyAdapters.CreateExtendedDebug";

        
        /// <summary>
        /// The Opns property name to MaximumCycleLoad.
        /// </summary>
        public const string s_MaximumCycleLoadOpnsShortPropName = "MaximumCycleLoad";

        /// <summary>
        /// The Opns property name to EnableMultiCoreOptimization.
        /// </summary>
        public const string s_EnableMultiCoreOptimizationShortPropName = "EnableMultiCoreOptimization";

        /// <summary>
        /// The Opns property name to CamEnableMultiCoreOptimization.
        /// </summary>
        public const string s_CamEnableMultiCoreOptimizationShortPropName = "CamEnableMultiCoreOptimization";

        /// <summary>
        /// The Opns property name to DistributeRealTimeCalculation.
        /// </summary>
        public const string s_DistributeRealTimeCalculationShortPropName = "DistributeRealTimeCalculation";

        /// <summary>
        /// The optimization property name.
        /// </summary>
        public const string s_Optimization = "PlcLanguages.BlockLogic.Block.Optimization";

        /// <summary>
        /// The related unit property name
        /// </summary>
        public const string s_RelatedObject = "RelatedUnit";

        /// <summary>
        /// the relation type property name
        /// </summary>
        public const string s_RelationType = "UnitReferenceTargetType";

        /// <summary>
        /// The MasterCopy property adapter name.
        /// </summary>
        public const string MasterCopyPropertyAdapter = "TypeInfo.NamespaceExtender";

        /// <summary>
        /// The PlcHeaderData properties.
        /// </summary>
        public const string HeaderAuthor = "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderAuthor";
        /// <summary>
        /// These header names have no comment of their own; they follow the same dotted layout as
        /// the other block paths and sit beside HeaderAuthor under VelvoTroHeaderData. Each value is a
        /// full path string, so renaming a constant is safe, but changing the string changes which
        /// stored property is read or written. Since every member here is a const, callers in other
        /// assemblies get the value copied in at their own compile time. They keep the old text
        /// until they are rebuilt.
        /// </summary>
        public const string HeaderFamily = "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderFamily";
        /// <summary>
        /// The name path for the header data; its prefix must stay identical to the other
        /// VelvoTroHeaderData entries.
        /// </summary>
        public const string HeaderName = "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderName";
        /// <summary>
        /// This path names the version as a version value rather than as text. Callers must read
        /// and write it with the matching type.
        /// </summary>
        public const string HeaderVersionAsVersion = "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderVersionAsVersion";
    }
}
