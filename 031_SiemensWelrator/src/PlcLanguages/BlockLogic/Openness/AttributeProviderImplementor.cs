/*
 * Exposes the properties of a block-logic object (IIECPLObject) as Openness attributes by
 * implementing IAttributeProvider over the object's IPropertyContainer. TryGetInstance hands out a
 * new provider only when the requested service is IAttributeProvider. GetAttributes lists every
 * property whose adapter offers an IDynamicAttribute that reports itself dynamic, sorted and
 * de-duplicated by attribute name. GetAttribute first turns the public API name into an internal
 * property id through three string tables tried in order (general, ProDiag, BRIVOBEX), then looks
 * that id up in the container. Some table entries depend on object kind, PLC scope, subtype or
 * language. Both paths attach a type converter from the caller's support object before returning
 * an attribute.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Services;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference;
using Siemens.Welrator.PlcLanguages.BlockLogic.UDAInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DataBinding;
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    [SuppressMessage("Maintainability", "CPB004:Class name and folder do not match", Justification = "Will be cleaned up with the renaming from Openness to Engineering.")]
    [SuppressMessage("Maintainability", "CPB003:C# file name and class name do not match", Justification = "Will be cleaned up with the renaming from Openness to Engineering.")]
    public sealed class AttributeProviderImplementor :
        Siemens.Automation.Openness.ObjectModel.IAttributeProvider
    {
        /// <summary>
        /// Never null, because the constructor rejects null. Every lookup (property container, PLC
        /// scope, subtype, engineering state) goes through this object.
        /// </summary>
        private readonly Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject m_IECPLObject;

        /// <summary>
        /// Returns a new provider on each matching call and null for any other service type. A null
        /// iecplObject combined with the matching type makes the constructor throw
        /// ArgumentNullException.
        /// </summary>
        public static object TryGetInstance(IIECPLObject iecplObject, Type serviceType)
        {
            if (serviceType
                == typeof(Siemens.Automation.Openness.ObjectModel.IAttributeProvider))
            {
                return new AttributeProviderImplementor(iecplObject);
            }
            return null;
        }

        public AttributeProviderImplementor(IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }

            m_IECPLObject = iecplObject;
        }

        private IIECPLObject IECPLObject
        {
            get
            {
                return m_IECPLObject;
            }
        }

        /// <summary>
        /// Read again from the core object's IEngineeringState service on every access rather than
        /// cached, so it reflects the state at the moment GetAttribute asks.
        /// </summary>
        private bool ImportMode
        {
            get
            {
                Siemens.Automation.Openness.State.IEngineeringState engineeringState =
                    this.IECPLObject.CoreObject.GetCommonService<Siemens.Automation.Openness.State.IEngineeringState>();
                return engineeringState.ImportMode;
            }
        }

        /// <summary>
        /// A null support throws before any property is touched, even when the object has no
        /// property container.
        /// </summary>
        System.Collections.Generic.IEnumerable<Siemens.Automation.Openness.ObjectModel.IAttribute>
            Siemens.Automation.Openness.ObjectModel.IAttributeProvider.GetAttributes(
            Siemens.Automation.Openness.ObjectModel.IAttributeProviderSupport support)
        {
            if (support == null)
            {
                throw new ArgumentNullException("support");
            }

            IPropertyContainer container = IECPLObject.GetService<IPropertyContainer>();

            if (container == null)
            {
                return System.Linq.Enumerable.Empty<Siemens.Automation.Openness.ObjectModel.IAttribute>();
            }

            // Keyed by the attribute's Name rather than the property id. The result is therefore
            // ordered by Name, and when two ids yield adapters with the same Name, only the first
            // one met is kept.
            System.Collections.Generic.SortedList<string, Siemens.Automation.Openness.ObjectModel.IAttribute> sortedIds =
                    new System.Collections.Generic.SortedList<string, Siemens.Automation.Openness.ObjectModel.IAttribute>(
                        container.Properties.Count);

            foreach (string id in container.Properties)
            {
                // trying with propertyadapter/dynamicattribute first
                Siemens.Welrator.PlcLanguages.BlockLogic.IDynamicAttribute dynamicPropertyAdapter =
                        TryGetPropertyAdapterAsDynamicAttribute(container, id);

                // All three conditions must hold: the adapter has an IDynamicAttribute service, it
                // reports this property id as dynamic, and no attribute with its Name is listed
                // yet. Unlike GetAttribute, import mode does not widen this check.
                if ((dynamicPropertyAdapter != null) &&
                  dynamicPropertyAdapter.IsDynamicAttribute(id)
                  && (!(sortedIds.ContainsKey(dynamicPropertyAdapter.Name))))
                {
                    // The converter is looked up by the full type name of the adapter's property
                    // type and is set on the adapter before it is listed.
                    dynamicPropertyAdapter.SetTypeConverter(support.GetTypeConverter(
                        ((IPropertyAdapter)dynamicPropertyAdapter).PropertyType.FullName));

                    sortedIds.Add(dynamicPropertyAdapter.Name,
                        dynamicPropertyAdapter);
                }
            }
            // Returns the SortedList's value collection directly, in Name order.
            return sortedIds.Values;
        }

        /// <summary>
        /// Resolves name through GetBusinessLogicNameFromAPIName, e.g. "IsIECCheckEnabled" becomes
        /// "PlcLanguages.BlockLogic.CodeBlock.IecCheck", then returns the adapter behind that id. A
        /// null support throws ArgumentNullException. A null name also throws
        /// ArgumentNullException, raised by the ProDiag lookup because the general switch matches
        /// no case for null.
        /// </summary>
        Siemens.Automation.Openness.ObjectModel.IAttribute
            Siemens.Automation.Openness.ObjectModel.IAttributeProvider.GetAttribute(
            string name,
            Siemens.Automation.Openness.ObjectModel.IAttributeProviderSupport support)
        {
            if (support == null)
            {
                throw new ArgumentNullException("support");
            }

            IPropertyContainer container = IECPLObject.GetService<IPropertyContainer>();

            // These type tests choose between alternative ids for names such as
            // IsWriteProtectedInAS, LibraryConformanceStatus, Supervisions and
            // SetENOAutomatically.
            bool isPLB = (IECPLObject is Siemens.Welrator.PlcLanguages.BlockLogic.IPlusDataBlock);
            bool isCodeBlock = IECPLObject is Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock;
            bool isUDT = IECPLObject is Siemens.Welrator.PlcLanguages.BlockLogic.IUserDataType;

            // Objects that are not code blocks keep LAD. The mapping reads the language only when
            // isCodeBlock is true, so for them this value never affects the result.
            ProgrammingLanguage language = ProgrammingLanguage.LAD;
            if (isCodeBlock)
            {
                language = ((Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock)(IECPLObject as Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock)).Language;
            }
            // The PLC scope and subtype are read for every name, even names whose mapping ignores
            // them, so IECPLObject.PLC is dereferenced on every call.
            string IdForOpenness = GetBusinessLogicNameFromAPIName(name, isCodeBlock, isPLB, isUDT, IECPLObject.PLC.PlcScope, IECPLObject.Subtype, language);

            // An empty id means the name is unknown to all three tables; an empty id or a missing
            // container makes the method return null.
            if (!string.IsNullOrEmpty(IdForOpenness) && container != null)
            {
                // trying with propertyadapter/dynamicattribute first
                Siemens.Welrator.PlcLanguages.BlockLogic.IDynamicAttribute dynamicPropertyAdapter =
                    TryGetPropertyAdapterAsDynamicAttribute(container, IdForOpenness);

                if (dynamicPropertyAdapter != null)
                {
                    // In import mode, any adapter with an IDynamicAttribute service is returned,
                    // even one that does not report the id as dynamic. ImportMode is evaluated
                    // first, so the engineering state is queried on each call that gets this far.
                    if (ImportMode ||
                      dynamicPropertyAdapter.IsDynamicAttribute(IdForOpenness))
                    {
                        dynamicPropertyAdapter.SetTypeConverter(
                            support.GetTypeConverter(((IPropertyAdapter)dynamicPropertyAdapter).PropertyType.FullName));

                        return dynamicPropertyAdapter;
                    }
                }
            }

            // Also reached when the adapter offers no IDynamicAttribute, or when the id is not
            // reported dynamic outside import mode.
            return null;
        }

        /// <summary>
        /// Plain-name switch first, then ProDiag names, then BRIVOBEX names; the first non-empty result
        /// wins, and empty means unknown.
        /// </summary>
        internal static string GetBusinessLogicNameFromAPIName(string apiName, bool isCodeBlock, bool isPlusDataBlock, bool isUDT, PlcScope plcScope, string subType, ProgrammingLanguage Language)
        {
            string businessLogicName = string.Empty;

            // Matching is exact and case-sensitive. A null apiName matches no case here and then
            // makes GetProDiagOpennessNameFromAPIName throw ArgumentNullException.
            switch (apiName)
            {
                // BLOCK ATTRIBUTES
                case "ArrayDataType":
                    businessLogicName = "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockType";
                    break;
                case "ArrayLimitUpperBound":
                    businessLogicName = "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockUpperBound";
                    break;
                case "InstanceOfNumber":
                    businessLogicName = "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfNumber";
                    break;
                case "InstanceOfType":
                    businessLogicName = "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfType";
                    break;
                case "IsIECCheckEnabled":
                    businessLogicName = "PlcLanguages.BlockLogic.CodeBlock.IecCheck";
                    break;
                case "IsOnlyStoredInLoadMemory":
                    businessLogicName = "PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.Unlinked";
                    break;
                case "DownloadWithoutReinit":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.IsActivated";
                    break;
                case "IsRetainMemResEnabled":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.RetainEnabled";
                    break;
                case "IsWriteProtectedInAS":
                    // Plus data blocks use a different id from all other objects for the same API
                    // name.
                    businessLogicName = isPlusDataBlock ? "PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.IsWriteProtectedInAS" : "PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.IsWriteProtectedInAS";
                    break;
                case "MemoryReserve":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.VolatileSize";
                    break;
                case "OBInterfaceType":
                    businessLogicName = "PlcLanguages.BlockLogic.CodeBlock.OBInterfaceType";
                    break;
                case "ParameterPassing":
                    businessLogicName = "PlcLanguages.BlockLogic.PlusCodeBlock.ImplicitRegisterPassing";
                    break;
                case "RetainMemoryReserve":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.RetainSize";
                    break;
                case "UDAEnableTagReadback":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.EnableVariableReadback";
                    break;
                case "UDABlockProperties":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.BlockAppearance";
                    break;
                case "HandleErrorsWithinBlock":
                    businessLogicName = "PlcLanguages.BlockLogic.PlusCodeBlock.IExpandoInformationData.BlockLocalErrorHandling";
                    break;

                case "IsPLCDB":
                    businessLogicName = "PlcLanguages.BlockLogic.DataBlock.IsPLCDB";
                    break;
                case "SkipSteps":
                    businessLogicName = "PlcLanguages.BlockLogic.GraphProperties.StepSkipping";
                    break;
                case "AcknowledgeErrorsRequired":
                    businessLogicName = "PlcLanguages.BlockLogic.GraphProperties.AcknowledgeErrors";
                    break;
                case "WithAlarmHandling":
                    businessLogicName = "PlcLanguages.BlockLogic.GraphProperties.WithAlarmHandling";
                    break;
                case "PermanentILProcessingInMANMode":
                    businessLogicName = "PlcLanguages.BlockLogic.GraphProperties.PermILProcessingMANMode";
                    break;
                case "LockOperatingMode":
                    businessLogicName = "PlcLanguages.BlockLogic.GraphProperties.LockOperatingModeSelection";
                    break;
                case "CreateMinimizedDB":
                    businessLogicName = "PlcLanguages.BlockLogic.GraphProperties.CreateMinimizedDB";
                    break;
                case "LanguageInNetworks":
                    businessLogicName = "PlcLanguages.BlockLogic.GraphProperties.OpennessLanguage";
                    break;
                case "ISMultiInstanceCapable":
                    businessLogicName = "PlcLanguages.BlockLogic.CodeBlock.IExpandoInformationData.MultiinstanceCapability";
                    break;
                case "GraphVersion":
                    businessLogicName = "PlcLanguages.BlockLogic.GraphProperties.GraphVersionAsVersion";
                    break;
                case "ExtensionBlockName":
                    businessLogicName = "PlcLanguages.BlockLogic.GraphProperties.ExtensionBlockName";
                    break;
                // The plural InitialValuesAcquisition resolves here to a GRAPH property. The
                // singular InitialValueAcquisition matches nothing in this switch and is resolved
                // by the ProDiag table.
                case "InitialValuesAcquisition":
                    businessLogicName = "PlcLanguages.BlockLogic.GraphProperties.InitialValuesAcquisition";
                    break;
                case "OBData":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.OrganizationBlockData";
                    break;
                case "LoadableBinaries":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.LoadableBinaries";
                    break;
                case "CodeBlockUserLibraryElementData":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.CodeBlockUserLibraryElementData";
                    break;
                case "UDTUserLibraryElementData":
                    businessLogicName = "PlcLanguages.BlockLogic.PLCDatatypes.UDTUserLibraryElementData";
                    break;
                case "JitterReduction":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.LowLatency";
                    break;
                case "LibraryConformanceStatus":
                    // Code blocks get the CodeBlock id; every other object, including data blocks,
                    // gets the PLCDatatype id.
                    businessLogicName = isCodeBlock ? "PlcLanguages.BlockLogic.CodeBlock.LibraryConformance" : "PlcLanguages.BlockLogic.PLCDatatype.LibraryConformance";
                    break;
                case "Supervisions":
                    // Only UDTs get the PLCDatatype id; all other objects use the Block id.
                    businessLogicName = isUDT ? "PlcLanguages.BlockLogic.PLCDatatype.Supervisions" : "PlcLanguages.BlockLogic.Block.Supervisions";
                    break;
                case "AssignedProDiagFB":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.AssignedProDiagFB";
                    break;
                case "PLCSimAdvancedSupport":
                    businessLogicName = "PlcLanguages.BlockLogic.CodeBlock.Simulation";
                    break;
                case "VirtualPlcSupport":
                    businessLogicName = "PlcLanguages.BlockLogic.CodeBlock.VirtualPlc";
                    break;
                case "Number":
                    businessLogicName = "PlcLanguages.BlockLogic.PLCDatatype.Number";
                    break;
                case "IsWriteProtected":
                    businessLogicName = "PlcLanguages.BlockLogic.CodeBlock.WriteProtection";
                    break;
                case "OfSystemLibVersion":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.OfSystemLibVersion";
                    break;
                case "OfSystemLibElement":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.OfSystemLibElement";
                    break;
                case "ConstantName":
                    businessLogicName = "PlcLanguages.BlockLogic.PlusCodeBlock.OB_ConstantName";
                    break;
                case "EventClass":
                    businessLogicName = "PlcLanguages.BlockLogic.PlusCodeBlock.OB_EventClass";
                    break;
                case "ProcessImagePartNumber":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.OpnsUIntPip";
                    break;
                case "PriorityNumber":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.Priority";
                    break;
                case "EventsToBeQueued":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.MaxBufferedEvents";
                    break;
                case "ReportEvents":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.ReportEvents";
                    break;
                case "EnableTimeError":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.TimeError";
                    break;
                case "EventThresholdForTimeError":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.Threshold";
                    break;
                case "CyclicTime":
                    // On Plus-scope PLCs, CyclicApplicationCycleTime below resolves to this same
                    // id.
                    businessLogicName = "PlcLanguages.BlockLogic.PlusCodeBlock.CyclicTimeOpns";
                    break;
                case "PhaseOffset":
                    businessLogicName = "PlcLanguages.BlockLogic.PlusCodeBlock.PhaseShiftOpns";
                    break;
                case "ApplicationCycle":
                    businessLogicName = "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronApplicationCycle";
                    break;
                case "AutomaticMinimum":
                    businessLogicName = "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronAutomaticMinimum";
                    break;
                case "DelayTime":
                    businessLogicName = "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDelayTime";
                    break;
                case "Execution":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.TimeOfDayExecution";
                    break;
                case "StartDate":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.TimeOfDayStartDate";
                    break;
                case "TimeOfDay":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.TimeOfDayTimeOfDay";
                    break;
                case "TimeMode":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.TimeOfDayLocalSystem";
                    break;
                case "CycleTimeDistributedIO":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.SMC.SyncBusCycleTime";
                    break;
                case "DBAccessibleFromOPCUA":
                    businessLogicName = "PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.DBAccessibleFromOPCUA";
                    break;
                case "DBAccessibleFromWebserver":
                    businessLogicName = "PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.DBAccessibleFromWebserver";
                    break;
                case "SynchronousApplicationCycleTime":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.SMC.SyncCycleTime";
                    break;
                case "CyclicApplicationCycleTime":
                    // Plus scope maps to the same id as CyclicTime, and Motion or MotionDrive maps
                    // to the SMC cycle time. Any other scope leaves the name empty, and because
                    // neither fallback table lists this name, the method then returns empty.
                    if (plcScope == PlcScope.Plus)
                    {
                        businessLogicName = "PlcLanguages.BlockLogic.PlusCodeBlock.CyclicTimeOpns";
                    }
                    else if (plcScope == PlcScope.Motion || plcScope == PlcScope.MotionDrive)
                    {
                        businessLogicName = "PlcLanguages.BlockLogic.Block.SMC.CyclicCycleTime";
                    }
                    break;
                case "Factor":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.SMC.SyncBusCycleFactorOpns";
                    break;
                case "DistributedIOName":
                    // The id depends on the OB subtype: when OBSubtypes.EqualsServo accepts
                    // subType, the SMC string form is used; otherwise the Plus isochronous id is
                    // used.
                    businessLogicName = Siemens.Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsServo(subType) ? "PlcLanguages.BlockLogic.Block.SMC.DistributedIOAsString" : "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIO";
                    break;
                case "DataExchangeMode":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.SMC.EventTypeAsOBDataExchangeMode";
                    break;
                case "TransformationDBNumber":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.TransformationDBNumber";
                    break;
                case "DistributedIONumber":
                    businessLogicName = "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIONumber";
                    break;
                case "IsFailsafeCompliant":
                    businessLogicName = "PlcLanguages.BlockLogic.PLCDatatype.IsFailsafeCompliant";
                    break;
                case "MaximumCycleLoad":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.SMC.Opns.LahMaxCycleLoad";
                    break;
                // These two API names resolve to one id, so both reach the same property.
                case "CamEnableMultiCoreOptimization":
                case "EnableMultiCoreOptimization":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.SMC.Opns.EnableMultiCoreOptimization";
                    break;
                case "Access":
                    // This id has a different prefix from the PlcLanguages.BlockLogic ids used
                    // elsewhere in this table.
                    businessLogicName = "Siemens.Welrator.Lang.Openness.DOL.Units.PropertyAdapters.IUnitCodeElementExt.ElementAccess";
                    break;
                case "DistributeRealTimeCalculation":
                    businessLogicName = "PlcLanguages.BlockLogic.Block.SMC.Opns.DistributeRealTimeCalculation";
                    break;
            }

            // The ProDiag table is consulted only when the switch above left the name empty, so a
            // name present in both tables takes the general entry.
            if (string.IsNullOrEmpty(businessLogicName))
            {
                businessLogicName = GetProDiagOpennessNameFromAPIName(apiName);
            }

            // Names still unmapped fall through to the BRIVOBEX table, which may also leave the result
            // empty.
            if (string.IsNullOrEmpty(businessLogicName))
            {
                businessLogicName = GetBRIVOBEXOpennessNameFromAPIName(apiName, isCodeBlock, isUDT, Language);
            }

            return businessLogicName;
        }

        /// <summary>
        /// Matches three ProDiag names exactly and with case; any other name returns empty, and
        /// null throws ArgumentNullException.
        /// </summary>
        internal static string GetProDiagOpennessNameFromAPIName(string apiName)
        {
            if (apiName == null)
            {
                throw new ArgumentNullException("apiName");
            }
            string businessLogicName = string.Empty;

            switch (apiName)
            {
                // BLOCK ATTRIBUTES
                case "InitialValueAcquisition":
                    businessLogicName = "PlcLanguages.BlockLogic.ProDiagProperties.Openness.InitialValueAcquisition";
                    break;
                case "ProDiagVersion":
                    businessLogicName = "PlcLanguages.BlockLogic.ProDiagProperties.Openness.ProDiagVersion";
                    break;
                case "UseCentralTimeStamp":
                    businessLogicName = "PlcLanguages.BlockLogic.ProDiagProperties.Openness.UseCentralTimeStamp";
                    break;
            }

            return businessLogicName;
        }

        /// <summary>
        /// Only three API names are recognised. isCodeBlock, isUDT and Language matter only for
        /// SetENOAutomatically, and a null apiName throws ArgumentNullException.
        /// </summary>
        internal static string GetBRIVOBEXOpennessNameFromAPIName(string apiName, bool isCodeBlock, bool isUDT, ProgrammingLanguage Language)
        {
            if (apiName == null)
            {
                throw new ArgumentNullException("apiName");
            }
            string businessLogicName = string.Empty;

            switch (apiName)
            {
                // OPENNESS ATTRIBUTES
                case "ExtendedStatus":
                    businessLogicName = "Siemens.Welrator.Lang.Openness.DOL.BRIVOBEX.PropertyAdapters.CreateExtendedDebug";
                    break;
                case "CheckArrayLimits":
                    businessLogicName = "Siemens.Welrator.Lang.Openness.DOL.BRIVOBEX.PropertyAdapters.MonitorArrayLimits";
                    break;
                case "SetENOAutomatically":
                    // BRIVOBEX, GRAPH and STL code blocks share one property; other code languages use
                    // the GRAPH property id.
                    if (isCodeBlock)
                    {
                        if (Language == ProgrammingLanguage.BRIVOBEX || Language == ProgrammingLanguage.GRAPH ||
                            Language == ProgrammingLanguage.STL)
                        {
                            businessLogicName = "Siemens.Welrator.Lang.Openness.DOL.BRIVOBEX.PropertyAdapters.SetFlagAutomatically";
                        }
                        else
                        {
                            businessLogicName = "PlcLanguages.BlockLogic.GraphProperties.SetEnoOkFlagAutomatically";
                        }
                    }
                    else if (isUDT)
                    {
                        businessLogicName = "Siemens.Welrator.Lang.Openness.DOL.BRIVOBEX.PropertyAdapters.SetFlagAutomatically";
                    }
                    break;
            }

            return businessLogicName;
        }

        /// <summary>
        /// Get a DynamicAttribute from a PropertyAdapter if such exists.
        /// </summary>
        /// <param name="container">current property container</param>
        /// <param name="propertyAdapterName">name of the PropertyAdapter</param>
        /// <returns>the dynamic attribute of the PropertyAdapter</returns>
        private static IDynamicAttribute TryGetPropertyAdapterAsDynamicAttribute(
            IPropertyContainer container, string propertyAdapterName)
        {
            // The id must name a property the container knows. The adapter's IDynamicAttribute
            // service is what both public methods hand out as the Openness attribute, and it is
            // null when the adapter offers none.
            IPropertyAdapter pa = container[propertyAdapterName];
            IDynamicAttribute dynattr = pa.GetService<IDynamicAttribute>();
            return dynattr;
        }
    }
}
