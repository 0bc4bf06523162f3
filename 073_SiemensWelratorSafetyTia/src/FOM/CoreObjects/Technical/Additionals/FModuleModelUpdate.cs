/*
 * Copies attribute values from a hardware configuration module into a safety module model's module
 * info and IO data structure, changing only what differs. Each synced attribute is a mapping
 * stored under the hardware module's attribute-name string. A mapping holds a hardware getter plus
 * a model getter and setter. The mappings are built lazily on first use. UpdateFromHwcn runs every
 * mapping, and UpdateAttributeFromHwcn runs the one matching a name. Within one such call,
 * BeforeModuleChanged is raised at most once, just before the first write, and ModuleChanged once
 * after all mappings, only if something was written.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class FModuleModelUpdate : IFModuleModelUpdate
    {
        /// <summary>
        /// Set by any mapping that wrote a value during the current Update. It is read afterwards
        /// to decide whether ModuleChanged fires.
        /// </summary>
        private bool m_ModelChanged;
        /// <summary>
        /// Keeps BeforeModuleChanged to one raise per Update call even when several mappings
        /// differ.
        /// </summary>
        private bool m_BeforeModelChangedEventTriggered;
        /// <summary>
        /// Null until first read through HwcnModuleInfoMappingUpdates, then filled once and reused.
        /// </summary>
        private Dictionary<string, IHwcnModuleInfoMappingUpdate> m_HwcnModuleInfoMappings;

        /// <summary>
        /// Both arguments are required. A null throws ArgumentNullException.
        /// </summary>
        public FModuleModelUpdate(IFModuleModel moduleModel, IFHwcnModule hwcnModule)
        {
            if (moduleModel == null)
            {
                throw new ArgumentNullException(nameof(moduleModel));
            }
            if (hwcnModule == null)
            {
                throw new ArgumentNullException(nameof(hwcnModule));
            }
            ModuleModel = moduleModel;
            HwcnModule = hwcnModule;
        }

        private interface IHwcnModuleInfoMappingUpdate
        {
            void Update();
        }

        /// <summary>
        /// One synced attribute. It keeps a reference to the owning FModuleModelUpdate so it can
        /// set the outer flags and raise the outer event. The IEquatable constraint lets values be
        /// compared through Equals(T).
        /// </summary>
        private class HwcnModuleInfoMappingUpdate<T> : IHwcnModuleInfoMappingUpdate
            where T : IEquatable<T>
        {
            private readonly FModuleModelUpdate m_ModuleModelUpdate;

            public HwcnModuleInfoMappingUpdate(FModuleModelUpdate moduleModelUpdate)
            {
                m_ModuleModelUpdate = moduleModelUpdate;
            }

            public Func<T> HwcnValue { private get; set; }
            public Func<T> AttributeSetValueGet { private get; set; }
            public Action<T> AttributeSetValueSet { private get; set; }

            /// <summary>
            /// Order matters: the flag is set, then BeforeModuleChanged is raised, then the value
            /// is written. Handlers of BeforeModuleChanged therefore still see the old model value.
            /// All three delegates are assigned by AddMapping.
            /// </summary>
            public void Update()
            {
                T hwcnModuleValue = HwcnValue();
                T attributeSetValue = AttributeSetValueGet();
                // Example: hardware ChannelMaskIn 3 and model 1 differ, so 3 is written (cast to
                // int). If both are 3, nothing is written and no event fires.
                if (hwcnModuleValue.Equals(attributeSetValue) == false)
                {
                    m_ModuleModelUpdate.m_ModelChanged = true;
                    m_ModuleModelUpdate.TriggerBeforeModuleChangedEvent();
                    AttributeSetValueSet(hwcnModuleValue);
                }
            }
        }

        /// <summary>
        /// The dictionary is assigned to the field before FillHwcnModuleInfoMappings runs, because
        /// AddMapping adds directly to the field. Filling first would dereference null.
        /// </summary>
        private Dictionary<string, IHwcnModuleInfoMappingUpdate> HwcnModuleInfoMappingUpdates
        {
            get
            {
                if (m_HwcnModuleInfoMappings == null)
                {
                    m_HwcnModuleInfoMappings = new Dictionary<string, IHwcnModuleInfoMappingUpdate>();
                    FillHwcnModuleInfoMappings();
                }
                return m_HwcnModuleInfoMappings;
            }
        }

        private void FillHwcnModuleInfoMappings()
        {
            //ModuleInformation
            AddMapping(
                HwcnModule.ChannelMaskInString,
                () => HwcnModule.ChannelMaskIn,
                () => (uint)ModuleInfo.ChannelMaskIn,
                v => ModuleInfo.ChannelMaskIn = (int)v);

            // The model stores this value as int. It is read as uint so both getters share T =
            // uint. The hardware value is cast back to int when written.
            AddMapping(
                HwcnModule.ChannelMaskOutString,
                () => HwcnModule.ChannelMaskOut,
                () => (uint)ModuleInfo.ChannelMaskOut,
                v => ModuleInfo.ChannelMaskOut = (int)v);

            AddMapping(
                HwcnModule.ChannelPassivationString,
                () => HwcnModule.ChannelPassivation,
                () => ModuleInfo.ChannelPassivation,
                v => ModuleInfo.ChannelPassivation = v);

            AddMapping(
                HwcnModule.ChannelPassivationSupportedString,
                () => HwcnModule.ChannelPassivationSupported,
                () => ModuleInfo.ChannelPassivationSupported,
                v => ModuleInfo.ChannelPassivationSupported = v);

            // Same int/uint conversion as the channel masks. The comparison is always made in
            // uint.
            AddMapping(
                HwcnModule.FParVersionModeString,
                () => HwcnModule.FParVersionMode,
                () => (uint)ModuleInfo.FParVersionMode,
                v => ModuleInfo.FParVersionMode = (int)v);

            AddMapping(
                HwcnModule.LogicalAdrString,
                () => HwcnModule.LogicalAdr,
                () => ModuleInfo.LogicalAdr,
                v => ModuleInfo.LogicalAdr = v);

            AddMapping(
                HwcnModule.ModuleCRCString,
                () => HwcnModule.ModuleCRC,
                () => ModuleInfo.ModuleCRC,
                v => ModuleInfo.ModuleCRC = v);

            AddMapping(
                HwcnModule.ModuleIdString,
                () => HwcnModule.ModuleId,
                () => ModuleInfo.ModuleId,
                v => ModuleInfo.ModuleId = v);

            AddMapping(
                HwcnModule.ModuleTypeString,
                () => HwcnModule.ModuleType,
                () => ModuleInfo.ModuleType,
                v => ModuleInfo.ModuleType = v);

            AddMapping(
                HwcnModule.MonitoringTimeString,
                () => HwcnModule.MonitoringTime,
                () => (uint)ModuleInfo.MonitoringTime,
                v => ModuleInfo.MonitoringTime = (int)v);

            AddMapping(
                HwcnModule.UsesOperatorAckString,
                () => HwcnModule.UsesOperatorAck,
                () => ModuleInfo.UsesOperatorAck,
                v => ModuleInfo.UsesOperatorAck = v);

            //Base addresses
            AddMapping(
                HwcnModule.InputBaseAddressString,
                () => HwcnModule.InputBaseAddress,
                () => ModuleInfo.InputBaseAddress,
                v => ModuleInfo.InputBaseAddress = v);

            AddMapping(
                HwcnModule.OutputBaseAddressString,
                () => HwcnModule.OutputBaseAddress,
                () => ModuleInfo.OutputBaseAddress,
                v => ModuleInfo.OutputBaseAddress = v);

            //DataStructure
            AddMapping(
                HwcnModule.CountByteBoolIn1v1String,
                () => HwcnModule.CountByteBoolIn1v1,
                () => DataStructure.CountByteBoolIn1v1,
                v => DataStructure.CountByteBoolIn1v1 = v);

            AddMapping(
                HwcnModule.CountByteBoolOutString,
                () => HwcnModule.CountByteBoolOut,
                () => DataStructure.CountByteBoolOut,
                v => DataStructure.CountByteBoolOut = v);

            AddMapping(
                HwcnModule.CountByteCompositeInString,
                () => HwcnModule.CountByteCompositeIn,
                () => DataStructure.CountByteCompositeIn,
                v => DataStructure.CountByteCompositeIn = v);

            AddMapping(
                HwcnModule.CountByteCompositeOutString,
                () => HwcnModule.CountByteCompositeOut,
                () => DataStructure.CountByteCompositeOut,
                v => DataStructure.CountByteCompositeOut = v);

            AddMapping(
                HwcnModule.CountByteU8U8InString,
                () => HwcnModule.CountByteU8U8In,
                () => DataStructure.CountByteU8U8In,
                v => DataStructure.CountByteU8U8In = v);

            AddMapping(
                HwcnModule.CountByteU8U8OutString,
                () => HwcnModule.CountByteU8U8Out,
                () => DataStructure.CountByteU8U8Out,
                v => DataStructure.CountByteU8U8Out = v);

            AddMapping(
                HwcnModule.CountChannelBoolIn1v1String,
                () => HwcnModule.CountChannelBoolIn1v1,
                () => DataStructure.CountChannelBoolIn1v1,
                v => DataStructure.CountChannelBoolIn1v1 = v);

            AddMapping(
                HwcnModule.CountChannelBoolOutString,
                () => HwcnModule.CountChannelBoolOut,
                () => DataStructure.CountChannelBoolOut,
                v => DataStructure.CountChannelBoolOut = v);

            AddMapping(
                HwcnModule.CountChannelDIntInString,
                () => HwcnModule.CountChannelDIntIn,
                () => DataStructure.CountChannelDIntIn,
                v => DataStructure.CountChannelDIntIn = v);

            AddMapping(
                HwcnModule.CountChannelDIntOutString,
                () => HwcnModule.CountChannelDIntOut,
                () => DataStructure.CountChannelDIntOut,
                v => DataStructure.CountChannelDIntOut = v);

            AddMapping(
                HwcnModule.CountChannelIntInString,
                () => HwcnModule.CountChannelIntIn,
                () => DataStructure.CountChannelIntIn,
                v => DataStructure.CountChannelIntIn = v);

            AddMapping(
                HwcnModule.CountChannelIntOutString,
                () => HwcnModule.CountChannelIntOut,
                () => DataStructure.CountChannelIntOut,
                v => DataStructure.CountChannelIntOut = v);

            AddMapping(
                HwcnModule.CountChannelRealInString,
                () => HwcnModule.CountChannelRealIn,
                () => DataStructure.CountChannelRealIn,
                v => DataStructure.CountChannelRealIn = v);

            AddMapping(
                HwcnModule.CountChannelRealOutString,
                () => HwcnModule.CountChannelRealOut,
                () => DataStructure.CountChannelRealOut,
                v => DataStructure.CountChannelRealOut = v);

            // Version is held as int in the data structure, so it gets the same uint comparison
            // and int write as the module info fields.
            AddMapping(
                HwcnModule.DataStructureVersionString,
                () => HwcnModule.DataStructureVersion,
                () => (uint)DataStructure.DataStructureVersion,
                v => DataStructure.DataStructureVersion = (int)v);

            AddMapping(
                HwcnModule.FIOStructureDescCRCString,
                () => HwcnModule.FIOStructureDescCRC,
                () => DataStructure.FIOStructureDescCRC,
                v => DataStructure.FIOStructureDescCRC = v);

            AddMapping(
                HwcnModule.LengthByteInWithFailsafeString,
                () => HwcnModule.LengthByteInWithFailsafe,
                () => DataStructure.LengthByteInWithFailsafe,
                v => DataStructure.LengthByteInWithFailsafe = v);

            // Last mapping. Each key must be unique, since Dictionary.Add throws ArgumentException
            // on a duplicate key.
            AddMapping(
                HwcnModule.LengthByteOutWithFailsafeString,
                () => HwcnModule.LengthByteOutWithFailsafe,
                () => DataStructure.LengthByteOutWithFailsafe,
                v => DataStructure.LengthByteOutWithFailsafe = v);
        }

        /// <summary>
        /// Writes straight to m_HwcnModuleInfoMappings, so it is only usable while the lazy getter
        /// is filling. T is inferred from the delegates, so all three must agree on one type.
        /// </summary>
        private void AddMapping<T>(string key, Func<T> hwcnModuleValue, Func<T> attributeSetGetValue, Action<T> attributeSetSetValue)
            where T : IEquatable<T>
        {
            m_HwcnModuleInfoMappings.Add(key, new HwcnModuleInfoMappingUpdate<T>(this)
                                            {
                                                HwcnValue = hwcnModuleValue,
                                                AttributeSetValueSet = attributeSetSetValue, 
                                                AttributeSetValueGet = attributeSetGetValue
                                            });
        }

        private IFHwcnModule HwcnModule { get; }

        private IFModuleModel ModuleModel { get; }

        /// <summary>
        /// Re-read from ModuleModel on every access. Mapping delegates act on whatever info and
        /// data-structure objects the model holds at call time.
        /// </summary>
        private Siemens.Welrator.Safety.Model.IFModuleInfo ModuleInfo => ModuleModel.ModuleInfo;

        private Siemens.Welrator.Safety.Model.IFIODataStructure DataStructure => ModuleModel.DataStructure;

        /// <summary>
        /// Raised once after an Update in which at least one mapping wrote a value.
        /// </summary>
        public event EventHandler ModuleChanged;

        /// <summary>
        /// Raised before the first write of an Update, so subscribers can act while old values are
        /// still in place.
        /// </summary>
        public event EventHandler BeforeModuleChanged;

        /// <summary>
        /// All mappings run inside one Update, so a multi-attribute change produces a single
        /// BeforeModuleChanged/ModuleChanged pair.
        /// </summary>
        public void UpdateFromHwcn()
        {
            Update(() =>
            {
                HwcnModuleInfoMappingUpdates.Values.ForEach(
                    t => t.Update());
            });
        }

        /// <summary>
        /// Names with no mapping are ignored: nothing is written and no event fires. The first call
        /// still builds the mapping dictionary through the ContainsKey lookup.
        /// </summary>
        public void UpdateAttributeFromHwcn(string attribute)
        {
            if (HwcnModuleInfoMappingUpdates.ContainsKey(attribute)) 
            {
                Update(() =>
                {
                    HwcnModuleInfoMappingUpdates[attribute].Update();
                });
            }
        }

        /// <summary>
        /// Both flags are reset first so the previous call's state can neither suppress
        /// BeforeModuleChanged nor raise ModuleChanged again. If updateAction throws, ModuleChanged
        /// is not raised, even when some values were already written.
        /// </summary>
        private void Update(Action updateAction)
        {
            m_ModelChanged = false;
            m_BeforeModelChangedEventTriggered = false;

            updateAction.Invoke();

            if (m_ModelChanged)
            {
                OnModelChanged();
            }
        }

        private void OnModelChanged()
        {
            // With no subscribers the null-conditional call does nothing.
            ModuleChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnBeforeModuleChanged()
        {
            BeforeModuleChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called by every mapping just before its write. The flag turns repeated calls in the same
        /// Update into no-ops.
        /// </summary>
        private void TriggerBeforeModuleChangedEvent()
        {
            if (m_BeforeModelChangedEventTriggered == false)
            {
                m_BeforeModelChangedEventTriggered = true;
                OnBeforeModuleChanged();
            }
        }
    }
}
