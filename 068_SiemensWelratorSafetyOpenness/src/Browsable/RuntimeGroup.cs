/*
 * Wraps one runtime group model object as a browsable object that exposes a fixed list of named
 * properties and, through IAttributeProvider, up to four integer attributes that exist only when
 * the group has an organisation block of a matching kind. Reads go straight to the wrapped group
 * or its main and control blocks, and most return null when an object is invalid, deleted or
 * absent. Every write becomes a named command that the command processor runs on an underlying
 * core object. A non-Ok result is turned into an exception, built from validator feedback when the
 * result carries it. The organisation block is looked up again on each access, so the offered
 * attributes and adapters follow the group's current state.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Encapsulation;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Openness.Attribute;
using Siemens.Welrator.Safety.Openness.PropertyAdapter;
using Siemens.Welrator.Safety.Tia;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using IFProgramCycleOrganisationBlock = global::Siemens.Welrator.Safety.Tia.Common.Euro4Diac.IFProgramCycleOrganisationBlock;
using IFSynchronousInterruptOrganisationBlock = global::Siemens.Welrator.Safety.Tia.FOM.Export.IFSynchronousInterruptOrganisationBlock;

namespace Siemens.Welrator.Safety.Openness.Browsable {
    // Runtime group object in TIA Openness feature
    internal class RuntimeGroup: BaseOpennessPropertyContainer, IAttributeProvider {
        /// <summary>
        /// The wrapped group, set once in the constructor and never null afterwards; every getter,
        /// setter, the id writer and the CPU lookup read through it.
        /// </summary>
        private readonly IFRuntimegroup m_RuntimeGroup;

        public IFRuntimegroup FRuntimeGroup => m_RuntimeGroup;

        /// <summary>
        /// Maps the short attribute names used by IAttributeProvider to full property adapter
        /// names. The keys must match the cases in IsFOBAttributeSupported, and each value must
        /// also appear in GetSupportedProperties and OnGetPropertyAdapter, or an attribute would be
        /// offered with no adapter behind it.
        /// </summary>
        private static readonly Dictionary<string, string> s_DynamicAttributeMap = new Dictionary<string, string> {
            { "FOBCycleTime", "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBCycleTime" },
            { "FOBPhaseShift", "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBPhaseShift" },
            { "FOBPriority", "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBPriority" },
            { "FOBNumber", "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBNumber" }
        };

        /// <summary>
        /// The supported-property list handed to the base is fixed, so all names, the four dynamic
        /// ones included, are passed regardless of whether the group has an organisation block;
        /// only the attribute provider filters by block kind.
        /// </summary>
        public RuntimeGroup(IBrowsable parent, IWorkingContext workingContext, IFRuntimegroup runtimeGroup)
            : base(parent, workingContext, GetSupportedProperties()) {
            // A null group is rejected here, before the instance can be used.
            m_RuntimeGroup = runtimeGroup ?? throw new ArgumentNullException("runtimeGroup");
        }

        /// <summary>
        /// Yields fourteen full property names lazily; each one has a matching case in
        /// OnGetPropertyAdapter.
        /// </summary>
        private static IEnumerable<string> GetSupportedProperties() {
            yield return "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.InfoDbName";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.MaxCycleTime";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.WarnCycleTime";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.MainSafetyBlockName";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.MainSafetyBlockIDbName";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.FOBName";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.FOBEventClass";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.PreProcessingName";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.PostProcessingName";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBCycleTime";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBPhaseShift";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBPriority";
            yield return "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBNumber";
        }

        /// <summary>
        /// Deletion state is taken directly from the wrapped group rather than kept locally.
        /// </summary>
        protected override bool OnIsDeleted() => m_RuntimeGroup.IsDeleted;

        /// <summary>
        /// Writes the group's name as an extra identifier; a stale or deleted group throws instead,
        /// so no id is ever written for it.
        /// </summary>
        protected override void OnWriteAdditionalIds(ICommonObjectIdWriter writer) {
            if (!IsFObjectValid(m_RuntimeGroup)) {
                throw new InvalidOperationException("Cannot WriteId: m_RuntimeGroup object is invalid or deleted.");
            }
            writer.WriteString(m_RuntimeGroup.RuntimegroupName);
        }

        /// <summary>
        /// Builds a fresh adapter on every call, and the lambdas read the field when the adapter is
        /// queried, not when it is created. Name, MainSafetyBlockName, MainSafetyBlockIDbName,
        /// FOBName and FOBEventClass get only a getter and are read-only. The others also get a
        /// setter that routes through a validating command.
        /// </summary>
        protected override IPropertyAdapter OnGetPropertyAdapter(string name) {
            IPropertyAdapter result = null;

            switch (name) {
                case "Siemens.Automation.ObjectFrame.ICoreAttributes.Name":
                    result = new GenericOpennessPropertyAdapter<string>(this, "Siemens.Automation.ObjectFrame.ICoreAttributes.Name", () => GetRuntimeGroupName(m_RuntimeGroup));
                    break;
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.InfoDbName":
                    result = new GenericOpennessPropertyAdapter<string>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.InfoDbName", () => GetInfoDbName(m_RuntimeGroup), value => SetInfoDbName(m_RuntimeGroup, value));
                    break;
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.MainSafetyBlockName":
                    result = new GenericOpennessPropertyAdapter<string>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.MainSafetyBlockName", () => GetMainSafetyName(m_RuntimeGroup));
                    break;
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.MainSafetyBlockIDbName":
                    result = new GenericOpennessPropertyAdapter<string>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.MainSafetyBlockIDbName", () => GetIDbName(m_RuntimeGroup));
                    break;
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.FOBName":
                    result = new GenericOpennessPropertyAdapter<string>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.FOBName", () => GetFOBName(m_RuntimeGroup));
                    break;
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.FOBEventClass":
                    result = new GenericOpennessPropertyAdapter<string>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.FOBEventClass", () => GetFOBEventClass(m_RuntimeGroup));
                    break;
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.PreProcessingName":
                    result = new GenericOpennessPropertyAdapter<string>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.PreProcessingName", () => GetRtgPreProcessingName(m_RuntimeGroup), value => SetRtgPreProcessingName(m_RuntimeGroup, value));
                    break;
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.PostProcessingName":
                    result = new GenericOpennessPropertyAdapter<string>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.PostProcessingName", () => GetRtgPostProcessingName(m_RuntimeGroup), value => SetRtgPostProcessingName(m_RuntimeGroup, value));
                    break;
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.MaxCycleTime":
                    result = new GenericOpennessPropertyAdapter<int>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.MaxCycleTime", () => GetMaxCycleTime(m_RuntimeGroup), value => SetMaxCycleTime(m_RuntimeGroup, value));
                    break;
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.WarnCycleTime":
                    result = new GenericOpennessPropertyAdapter<int>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.WarnCycleTime", () => GetWarnCycleTime(m_RuntimeGroup), value => SetWarnCycleTime(m_RuntimeGroup, value));
                    break;
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBCycleTime":
                    result = new GenericOpennessPropertyAdapter<int>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBCycleTime", () => GetFOBCycleTime(m_RuntimeGroup), value => SetFOBCycleTime(m_RuntimeGroup, value));
                    break;
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBPhaseShift":
                    result = new GenericOpennessPropertyAdapter<int>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBPhaseShift", () => GetFOBPhaseShift(m_RuntimeGroup), value => SetFOBPhaseShift(m_RuntimeGroup, value));
                    break;
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBPriority":
                    // Priority is the only property whose writability depends on the block kind at
                    // the moment the adapter is built.
                    result = CreateFOBPriorityPropertyAdapter(m_RuntimeGroup);
                    break;
                case "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBNumber":
                    result = new GenericOpennessPropertyAdapter<int>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBNumber", () => GetFOBNumber(m_RuntimeGroup), value => SetFOBNumber(m_RuntimeGroup, value));
                    break;
            }

            // Stays null for any name not listed in the switch.
            return result;
        }

        /// <summary>
        /// The CPU comes straight from the wrapped group.
        /// </summary>
        public override IFCpu GetFCpu() {
            return m_RuntimeGroup.FCpu;
        }

        #region IAttributeProvider

        /// <summary>
        /// Returns null when there is no organisation block or its kind does not support the name.
        /// The map indexer is reached only after IsFOBAttributeSupported returned true, which
        /// happens only for the four map keys, so it cannot fail on a missing key.
        /// </summary>
        IAttribute IAttributeProvider.GetAttribute(string name, IAttributeProviderSupport support) {
            if (!IsFOBAttributeSupported(m_RuntimeGroup, name)) {
                return null;
            }
            return CreateDynamicInt32Attribute(name, s_DynamicAttributeMap[name]);
        }

        /// <summary>
        /// Example: a cyclic interrupt block yields all four attributes, a program cycle block only
        /// FOBPriority and FOBNumber, and a group without a block an empty list.
        /// </summary>
        IEnumerable<IAttribute> IAttributeProvider.GetAttributes(IAttributeProviderSupport support) {
            IList<IAttribute> attributes = new List<IAttribute>();

            s_DynamicAttributeMap
                .Where(t => IsFOBAttributeSupported(m_RuntimeGroup, t.Key))
                .ForEach(t => attributes.Add(CreateDynamicInt32Attribute(t.Key, t.Value)));

            return attributes;
        }

        #endregion

        #region methods for getting/setting attribute values

        private string GetRuntimeGroupName(IFRuntimegroup runtimeGroup) => runtimeGroup.Name;

        /// <summary>
        /// Returns the group's Control1IDBSymbol, not a block name, and null when the group is
        /// stale or has no Control1 instance.
        /// </summary>
        private string GetInfoDbName(IFRuntimegroup runtimeGroup) {
            string result = null;
            if (HasValidInfoDbObject(runtimeGroup)) {
                result = runtimeGroup.Control1IDBSymbol;
            }
            return result;
        }
        private void SetInfoDbName(IFRuntimegroup runtimeGroup, string newInfoDbName) {
            // The current info block, or null when there is none, is sent together with the new
            // name so the command knows which block the rename concerns.
            IFInstanceDataBlock newRtgSysInfo = HasValidInfoDbObject(runtimeGroup) ? runtimeGroup.ControlBlocks.Control1Instance : null;

            IDictionary parameterDictionary = new Dictionary<string, object> {
                { "ArgumentRtgSysinfoName", newInfoDbName },
                { "ArgumentRtgSysinfo", newRtgSysInfo }
            };

            // Uses the dictionary overload because this command needs two arguments besides the
            // standard ones.
            SetValuesViaCommand(runtimeGroup, "S7FP.ChangeRtgSysinfoNameWithValidation", parameterDictionary);
        }
        private string GetIDbName(IFRuntimegroup runtimeGroup) {
            // The checks short-circuit in order: the group's validity is checked before MainBlocks
            // is touched, and the out block is checked for null and validity before its name is
            // read.
            if (IsFObjectValid(runtimeGroup) && runtimeGroup.MainBlocks.TryGetMainSafetyIDBBlock(out IFInstanceDataBlock mainSafetyBlock) && mainSafetyBlock != null && IsFObjectValid(mainSafetyBlock)) {
                return mainSafetyBlock.Name;
            }
            return null;
        }

        /// <summary>
        /// HasValidFob is checked here and again inside GetFOrganisationBlock together with
        /// validity; the null-conditional covers a main caller that is not an organisation block.
        /// </summary>
        private string GetFOBName(IFRuntimegroup runtimeGroup) {
            string result = null;
            if (runtimeGroup.HasValidFob) {
                result = GetFOrganisationBlock(runtimeGroup)?.Name;
            }
            return result;
        }
        /// <summary>
        /// Maps the block's interface type to a feedback text, tested in the order cyclic
        /// interrupt, program cycle, synchronous interrupt. Example: a cyclic interrupt block
        /// returns the FOBEventClassCyclicInterrupt text, while a missing block or any other kind
        /// returns null.
        /// </summary>
        private string GetFOBEventClass(IFRuntimegroup runtimeGroup) {
            if (runtimeGroup.HasValidFob) {
                IFOrganisationBlock orgBlock = GetFOrganisationBlock(runtimeGroup);
                if (orgBlock is IFCyclicInterruptOrganisationBlock) {
                    return FailsafeUserFeedback.FOBEventClassCyclicInterrupt.ToString(CultureInfo.InvariantCulture);
                } else if (orgBlock is IFProgramCycleOrganisationBlock) {
                    return FailsafeUserFeedback.FOBEventClassProgramCycle.ToString(CultureInfo.InvariantCulture);
                } else if (orgBlock is IFSynchronousInterruptOrganisationBlock) {
                    return FailsafeUserFeedback.FOBEventClassSynchronousCycle.ToString(CultureInfo.InvariantCulture);
                }
            }
            return null;
        }
        /// <summary>
        /// Reads BlockNumber from the looked-up block without a null check; the matching dynamic
        /// attribute is offered only when a block exists.
        /// </summary>
        private int GetFOBNumber(IFRuntimegroup runtimeGroup) => GetFOrganisationBlock(runtimeGroup).BlockNumber;

        /// <summary>
        /// The block, not the group, is passed on, so this command runs against the block's CPU.
        /// </summary>
        private void SetFOBNumber(IFRuntimegroup runtimeGroup, int value) {
            IFOrganisationBlock fOrganisationBlock = GetFOrganisationBlock(runtimeGroup);
            SetValueViaCommand(fOrganisationBlock, value, "S7FP.ChangeFobNumberWithValidation", "ArgumentFobNumber");
        }

        /// <summary>
        /// The group's validity is checked before MainBlocks is read; null means no pre-processing
        /// block is assigned.
        /// </summary>
        private string GetRtgPreProcessingName(IFRuntimegroup runtimeGroup) {
            if (IsFObjectValid(runtimeGroup) && runtimeGroup.MainBlocks.HasPreProcessor) {
                return runtimeGroup.MainBlocks.PreProcessor.Name;
            }
            return null;
        }
        /// <summary>
        /// Goes through the string overload, which sends the CPU's core object as ControllerTarget
        /// rather than sending the group itself.
        /// </summary>
        private void SetRtgPreProcessingName(IFRuntimegroup runtimeGroup, string newPreProcBlock) {
            SetValueViaCommand(runtimeGroup, newPreProcBlock, "S7FP.ChangePreProcessingBlockWithValidation", "PreProcessingBlock");
        }
        /// <summary>
        /// Mirrors the pre-processing getter for the post-processing block.
        /// </summary>
        private string GetRtgPostProcessingName(IFRuntimegroup runtimeGroup) {
            if (IsFObjectValid(runtimeGroup) && runtimeGroup.MainBlocks.HasPostProcessor) {
                return runtimeGroup.MainBlocks.PostProcessor.Name;
            }
            return null;
        }
        private void SetRtgPostProcessingName(IFRuntimegroup runtimeGroup, string newPostProcBlock) {
            SetValueViaCommand(runtimeGroup, newPostProcBlock, "S7FP.ChangePostProcessingBlockWithValidation", "PostProcessingBlock");
        }

        /// <summary>
        /// Both HasMainSafetyBlock and a null and validity check on the block itself must pass
        /// before its name is returned.
        /// </summary>
        private string GetMainSafetyName(IFRuntimegroup runtimeGroup) {
            if (IsFObjectValid(runtimeGroup) && runtimeGroup.MainBlocks.HasMainSafetyBlock) {
                IFBlock mainSafetyBlock = runtimeGroup.MainBlocks.MainSafetyBlock;
                if (mainSafetyBlock != null && IsFObjectValid(mainSafetyBlock)) {
                    return mainSafetyBlock.Name;
                }
            }
            return null;
        }

        /// <summary>
        /// The cycle times are read directly from the group; only writes go through commands.
        /// </summary>
        private int GetMaxCycleTime(IFRuntimegroup runtimeGroup) => runtimeGroup.MaximumCycletime;

        /// <summary>
        /// Uses the int overload, so the command receives the group's info set, the group itself
        /// and the value under MaxCycleTime.
        /// </summary>
        private void SetMaxCycleTime(IFRuntimegroup runtimeGroup, int newMaxCycleTime) {
            SetValueViaCommand(runtimeGroup, newMaxCycleTime, "S7FP.ChangeRuntimegroupMaxCycletimeWithValidation", "MaxCycleTime");
        }

        private int GetWarnCycleTime(IFRuntimegroup runtimeGroup) => runtimeGroup.WarningCycletime;

        private void SetWarnCycleTime(IFRuntimegroup runtimeGroup, int newWarnCycleTime) {
            SetValueViaCommand(runtimeGroup, newWarnCycleTime, "S7FP.ChangeRuntimegroupWarnCycletimeWithValidation", "WarnCycleTime");
        }

        /// <summary>
        /// Reads CycleTime from the looked-up block; the attribute is offered only for cyclic
        /// interrupt blocks.
        /// </summary>
        private int GetFOBCycleTime(IFRuntimegroup runtimeGroup) => GetFOrganisationBlock(runtimeGroup).CycleTime;

        private void SetFOBCycleTime(IFRuntimegroup runtimeGroup, int newFobCycletime) {
            IFOrganisationBlock fOrganisationBlock = GetFOrganisationBlock(runtimeGroup);
            SetValueViaCommand(fOrganisationBlock, newFobCycletime, "S7FP.ChangeFobCycletimeWithValidation", "CycleTime");
        }

        /// <summary>
        /// Phase shift follows the same rule as cycle time: it is offered only when the block is a
        /// cyclic interrupt block.
        /// </summary>
        private int GetFOBPhaseShift(IFRuntimegroup runtimeGroup) => GetFOrganisationBlock(runtimeGroup).Phaseshift;

        private void SetFOBPhaseShift(IFRuntimegroup runtimeGroup, int newFobPhaseshift) {
            IFOrganisationBlock fOrganisationBlock = GetFOrganisationBlock(runtimeGroup);
            SetValueViaCommand(fOrganisationBlock, newFobPhaseshift, "S7FP.ChangeFobPhaseshiftWithValidation", "ArgumentFobPhaseshift");
        }

        /// <summary>
        /// Priority is offered for every block kind; only its writability differs.
        /// </summary>
        private int GetFOBPriority(IFRuntimegroup runtimeGroup) => GetFOrganisationBlock(runtimeGroup).Priority;

        private void SetFOBPriority(IFRuntimegroup runtimeGroup, int newFobPriority) {
            IFOrganisationBlock fOrganisationBlock = GetFOrganisationBlock(runtimeGroup);
            SetValueViaCommand(fOrganisationBlock, newFobPriority, "S7FP.ChangeFobPriorityWithValidation", "ArgumentFobPriority");
        }

        /// <summary>
        /// A program cycle block gets a getter-only, read-only priority adapter, and every other
        /// kind gets a writable one. When no block is found the type test is false, so the writable
        /// variant is built.
        /// </summary>
        private GenericOpennessPropertyAdapter<int> CreateFOBPriorityPropertyAdapter(IFRuntimegroup runtimeGroup) {
            return GetFOrganisationBlock(runtimeGroup) is IFProgramCycleOrganisationBlock
                ? new GenericOpennessPropertyAdapter<int>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBPriority", () => GetFOBPriority(m_RuntimeGroup))
                : new GenericOpennessPropertyAdapter<int>(this, "Siemens.Simatic.Safety.Openness.PropertyAdapter.RuntimeGroup.Dynamic.FOBPriority", () => GetFOBPriority(m_RuntimeGroup), value => SetFOBPriority(m_RuntimeGroup, value));
        }

        /// <summary>
        /// This method gets the fOB of the <paramref name="runtimeGroup"/>
        /// </summary>
        /// <param name="runtimeGroup">runtimegroup object</param>
        /// <returns>its fOrganisation Block, or null if there is none; <coderef>IFOrganisationBlock</coderef></returns>
        private IFOrganisationBlock GetFOrganisationBlock(IFRuntimegroup runtimeGroup) {
            // The validity check guards against a stale group, and HasValidFob must hold before
            // SafetyMainCaller is read. A main caller that is not an organisation block also
            // yields null.
            if (IsFObjectValid(runtimeGroup) && runtimeGroup.HasValidFob) {
                if (runtimeGroup.MainBlocks.SafetyMainCaller is IFOrganisationBlock value) {
                    return value;
                }
            }

            return null;
        }

        /// <summary>
        /// This function checks if the given <paramref name="runtimeGroup"/> has an FOB and whether the property
        /// corresponding to the passed <paramref name="attributeName"/> is supported
        /// </summary>
        /// <param name="runtimeGroup"></param>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        private bool IsFOBAttributeSupported(IFRuntimegroup runtimeGroup, string attributeName) {
            // determine whether an FOB is assigned 
            IFOrganisationBlock fob = GetFOrganisationBlock(runtimeGroup);
            // Without a block, every attribute name is unsupported.
            if (fob == null) {
                return false;
            }
            // Names outside the four map keys fall to the default and are reported unsupported.
            switch (attributeName) {
                case "FOBPriority":
                case "FOBNumber":
                    // These two attributes are supported/available by all types of FOBs - no need for further checks.
                    return true;
                case "FOBCycleTime":
                case "FOBPhaseShift":
                    // We will only support these attributes for FOBs whose type is of "Cyclic Interrupt".
                    return fob is IFCyclicInterruptOrganisationBlock;
                default:
                    return false;
            }
        }

        // This method can be used to set attribute values that are of simple type like int32 or bool or enum
        private void SetValueViaCommand(IFRuntimegroup runtimeGroup, int newValue, string commandId, string valueParamName) {
            // Int overload for group-level values: the command targets the group's core object.
            // The tool data carries the group's IRuntimegroupInfo attribute set, the group itself
            // and the new value under the caller's key, which must be the argument name the
            // command expects.
            ICoreObject rtgCoreObject = runtimeGroup.ExtractEncapsulatedCoreObject();
            IRuntimegroupInfo rtgSpecificData = rtgCoreObject.GetAttributeSet<IRuntimegroupInfo>();

            var toolData = new NameObjectCollection {
                {"RuntimegroupInfo", rtgSpecificData },
                { "FRuntimegroup", runtimeGroup},
                { valueParamName, newValue }
            };

            ExecuteSetValue(commandId, rtgCoreObject, toolData);
        }

        /// <summary>
        /// Starts from the caller's entries and adds the same two standard entries as the int
        /// overload, so several arguments can travel in one command.
        /// </summary>
        private void SetValuesViaCommand(IFRuntimegroup runtimeGroup, string commandId, IDictionary values) {
            ICoreObject rtgCoreObject = runtimeGroup.ExtractEncapsulatedCoreObject();
            IRuntimegroupInfo rtgSpecificData = rtgCoreObject.GetAttributeSet<IRuntimegroupInfo>();

            var toolData = new NameObjectCollection(values, false) {
                {"RuntimegroupInfo", rtgSpecificData },
                {"FRuntimegroup", runtimeGroup}
            };

            ExecuteSetValue(commandId, rtgCoreObject, toolData);
        }

        // This method can be used to set attribute values that are objects of certain type like fblock
        private void SetValueViaCommand(IFRuntimegroup runtimeGroup, string newValue, string commandId, string valueParamName) {
            // String overload: it differs from the int one by sending the CPU's core object under
            // ControllerTarget in place of the group.
            ICoreObject rtgCoreObject = runtimeGroup.ExtractEncapsulatedCoreObject();
            IRuntimegroupInfo rtgSpecificData = rtgCoreObject.GetAttributeSet<IRuntimegroupInfo>();
            ICoreObject fCpuObject = runtimeGroup.FCpu.ExtractEncapsulatedCoreObject();

            var toolData = new NameObjectCollection {
                {"RuntimegroupInfo", rtgSpecificData },
                {"ControllerTarget", fCpuObject },
                { valueParamName, newValue }
            };

            ExecuteSetValue(commandId, rtgCoreObject, toolData);
        }

        /// <summary>
        /// Block-level overload: the command targets the block's CPU core object, not the group,
        /// and the block itself goes in as ArgumentFob.
        /// </summary>
        private void SetValueViaCommand(IFOrganisationBlock fOrganisationBlock, int newValue, string commandId, string valueParamName) {
            ICoreObject fobParameterObject = fOrganisationBlock.Cpu.ExtractEncapsulatedCoreObject();

            var toolData = new NameObjectCollection {
                {"ArgumentFob", fOrganisationBlock },
                {valueParamName, newValue }
            };

            ExecuteSetValue(commandId, fobParameterObject, toolData);
        }

        /// <summary>
        /// Wraps the single target in a list, creates the command, executes it and checks the
        /// return code afterwards. Ok returns silently. A failure throws the user exception built
        /// from ValidatorFeedback when the return value is one, and otherwise an
        /// InvalidOperationException.
        /// </summary>
        private void ExecuteSetValue(string commandId, ICoreObject coreObject, NameObjectCollection arguments) {
            IList objectList = new List<ICoreObject> { coreObject };
            ICommand command = CommandProcessor.CreateCommand(commandId, objectList, arguments);
            CommandProcessor.Execute(command);
            if (command.CommandResult.ReturnCode != CommandReturnCodes.Ok) {
                // The errors that are to be reported to the user can be created from the ValidatorFeedback messages in return value.
                if (command.CommandResult.ReturnValue is ValidatorFeedback validatorFeedback) {
                    throw validatorFeedback.CreateFeedbackUserException();
                }
                throw new InvalidOperationException($"CommandResult.ReturnValue is not from Type {nameof(ValidatorFeedback)}");
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Every dynamic attribute is typed as int, matching the int adapters built for the four
        /// dynamic property names.
        /// </summary>
        private DynamicAttribute CreateDynamicInt32Attribute(string name, string propertyAdapterName) {
            return new DynamicAttribute(name, propertyAdapterName, typeof(int));
        }

        /// <summary>
        /// The group's validity is checked before ControlBlocks is touched.
        /// </summary>
        private bool HasValidInfoDbObject(IFRuntimegroup runtimeGroup) => IsFObjectValid(runtimeGroup) && runtimeGroup.ControlBlocks.HasControl1Instance;

        /// <summary>
        /// This method should be used to check if a FObject is valid and not deleted to ensure fObject is not stale
        /// </summary>
        /// <param name="fObject"></param>
        /// <returns></returns>
        private bool IsFObjectValid(IFObject fObject) => fObject.IsValid && !fObject.IsDeleted;
        #endregion
    }
}
