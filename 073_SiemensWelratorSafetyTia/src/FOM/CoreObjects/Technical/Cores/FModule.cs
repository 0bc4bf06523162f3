/*
 * Wraps a failsafe module's core object and exposes its module info, channels, data layout,
 * signature, instance data block and the address, CRC and signature logic. It mostly delegates to
 * an injected module model and a business-logic factory. Most getters call CheckForIsValid and
 * then either read the model's module info attribute set or ask the factory for a new helper built
 * around the model on each access. Changes are bracketed by BeforeModuleChanged and ModuleChanged:
 * attribute setters go through Update, and HWCN reloads forward the same pair from a short-lived
 * model-update object. The constructor subscribes to the model's module-info-deleted event and to
 * ObjectDisposed, and disposal undoes both and refreshes the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    /// <summary>
    /// This is the failsafe object technical core class for the failsafe module.
    /// </summary>
    internal class FModule : FailsafeObjectBase, IFModule
    {
        /// <summary>
        /// Relation from the device item core object to its module info, read and relinked by
        /// ChangeModuleInfoLink and shared by all instances.
        /// </summary>
        internal static RelationId s_RelationToModuleInfo = FModuleInfo.InRelations.DeviceItemDataToFModuleInfo;

        private readonly IFomTechnicalCoreObjectsBlFactory m_FomTechnicalCoreObjectsBlFactory;
        private readonly IFailsafeKnowHowFactory m_FailsafeKnowHowFactory;
        private readonly IFModuleModel m_ModuleModel;
        private readonly IFModuleChannels m_FModuleChannels;
        private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;
        private readonly IHwcnInfo m_HwcnInfo;

        /// <summary>
        /// Only the two factories are null-checked. The model must still be non-null, because it is
        /// dereferenced at once to subscribe to its deletion event.
        /// </summary>
        public FModule(ICoreObject coreObject, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeKnowHowFactory failsafeKnowHowFactory, IFModuleModel moduleModel, IFModuleChannels fModuleChannels, ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory, IHwcnInfo hwcnInfo) : base(coreObject, failsafeObjectFactory)
        {
            m_FomTechnicalCoreObjectsBlFactory = fomTechnicalCoreObjectsBlFactory ?? throw new ArgumentNullException(nameof (fomTechnicalCoreObjectsBlFactory));
            m_FailsafeKnowHowFactory = failsafeKnowHowFactory ?? throw new ArgumentNullException(nameof (failsafeKnowHowFactory));
            m_ModuleModel = moduleModel;
            m_FModuleChannels = fModuleChannels;
            m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
            m_HwcnInfo = hwcnInfo;
            // Forwards the model's deletion notice as this object's OnModuleInfoDeleted with this
            // object as sender. OnObjectDisposed removes the subscription.
            m_ModuleModel.OnModuleInfoDeleted += InvokeOnModuleInfoDeleted;
            ObjectDisposed += OnObjectDisposed;
        }

        private IFModuleInfo ModuleInfoAttributeSet => m_ModuleModel.ModuleInfo;

        private ICoreObject ModuleInfoCore => m_ModuleModel.ModuleInfoCore;

        /// <summary>
        /// Null and empty both mean no stored name, which are exactly the cases where the
        /// StoredOriginalIdbName getter throws, so callers test this first.
        /// </summary>
        public bool HasStoredOriginalIdbName => !string.IsNullOrEmpty(m_ModuleModel.ModuleInfo.StoredNameStorage);

        public string StoredOriginalIdbName
        {
            get
            {
                string storedNameStorage =  m_ModuleModel.ModuleInfo.StoredNameStorage;
                if (string.IsNullOrEmpty(storedNameStorage))
                    throw new FomException("This module has no stored original name!");
                return storedNameStorage;
            }
            // The setter writes unchecked, so assigning null or an empty string makes
            // HasStoredOriginalIdbName false again.
            set => m_ModuleModel.ModuleInfo.StoredNameStorage = value;
        }

        public bool HasQualifiers
        {
            get
            {
                CheckForIsValid();
                // A flag counts only when it equals exactly 1. A value of 2 in both flags gives
                // false.
                return ModuleInformation.ChannelPassivationSupported == 1 || ModuleInformationExtension.F_Passivation == 1;
            }
        }

        public bool IsFdx => m_HwcnInfo.HasFdxModule(CoreObject);

        /// <summary>
        /// A new HWCN module wrapper is built on every access, and unlike
        /// ModuleInformationExtension this skips CheckForIsValid.
        /// </summary>
        public string HwcnName => ((IFModuleInformationExtension) m_FomTechnicalCoreObjectsBlFactory.CreateFHwcnModule(m_ModuleModel)).HwcnName;

        /// <summary>
        /// The wrapper's RootModule is cast to ICoreObject so the failsafe object factory can wrap
        /// it as an IFObject.
        /// </summary>
        public IFObject RootModule => FailsafeObjectFactory.Create<IFObject>((ICoreObject) ((IFModuleInformationExtension) m_FomTechnicalCoreObjectsBlFactory.CreateFHwcnModule(m_ModuleModel)).RootModule);

        public event EventHandler? BeforeModuleChanged;

        public event EventHandler? ModuleChanged;

        public event EventHandler? OnModuleInfoDeleted;

        public uint InputChannelCount
        {
            get
            {
                CheckForIsValid();
                return m_FModuleChannels.InputChannelCount;
            }
        }

        public IEnumerable<IFChannel> FChannels
        {
            get
            {
                CheckForIsValid();
                return m_FModuleChannels.FChannels;
            }
        }

        /// <summary>
        /// Each access builds a new data structure object, which is why IsInput and IsOutput fetch
        /// it once into a local before reading their six counts.
        /// </summary>
        public IFModuleDataStructureExtension DataStructure
        {
            get
            {
                CheckForIsValid();
                return m_FomTechnicalCoreObjectsBlFactory.CreateModuleDataStructure(m_ModuleModel);
            }
        }

        public IFModuleInformation ModuleInformation
        {
            get
            {
                CheckForIsValid();
                return m_FomTechnicalCoreObjectsBlFactory.CreateModuleInformation(m_ModuleModel);
            }
        }

        public IFModuleInformationExtension ModuleInformationExtension
        {
            get
            {
                CheckForIsValid();
                return m_FomTechnicalCoreObjectsBlFactory.CreateFHwcnModule(m_ModuleModel);
            }
        }

        public bool IsInput
        {
            get
            {
                CheckForIsValid();
                IFModuleDataStructureExtension dataStructure = DataStructure;
                // Any nonzero input count is enough. A module whose only input count is
                // CountChannelRealIn = 2 is an input, and a module can be both input and output.
                return dataStructure.CountChannelBoolIn1v1 != 0 || dataStructure.CountChannelDIntIn != 0 || dataStructure.CountChannelIntIn != 0 || dataStructure.CountByteU8U8In != 0 || dataStructure.CountByteCompositeIn != 0 || dataStructure.CountChannelRealIn != 0;
            }
        }

        public bool IsOutput
        {
            get
            {
                CheckForIsValid();
                IFModuleDataStructureExtension dataStructure = DataStructure;
                return dataStructure.CountChannelBoolOut != 0 || dataStructure.CountChannelDIntOut != 0 || dataStructure.CountChannelIntOut != 0 || dataStructure.CountByteU8U8Out != 0 || dataStructure.CountByteCompositeOut != 0 || dataStructure.CountChannelRealOut != 0;
            }
        }

        /// <summary>
        /// These three logic objects are created per access and skip CheckForIsValid.
        /// </summary>
        public IFModuleAddressLogic AddressLogic => m_FomTechnicalCoreObjectsBlFactory.CreateFModuleAddressLogic(this);

        public IFModuleSignatureLogic SignatureLogic => m_FomTechnicalCoreObjectsBlFactory.CreateFModuleSignatureLogic(this, m_ModuleModel);

        public IFModuleCrcLogic CrcLogic => m_FomTechnicalCoreObjectsBlFactory.CreateFModuleCrcLogic(this);

        public IFModuleSignature ModuleSignature
        {
            get
            {
                // Throws InvalidOperationException when HasModuleSignature is false. Otherwise the
                // linked objects are materialised through ToListAndDispose and the first one is
                // wrapped.
                if (!HasModuleSignature)
                    throw new InvalidOperationException("No signature object linked to the module info. Call HasModuleSignature before accessing the signature object!");
                return FailsafeObjectFactory.Create<IFModuleSignature>(ModuleInfoCore.GetLinkedObjects(FModuleInfo.FModuleInfoToFSignatures).ToListAndDispose().ElementAt(0));
            }
        }

        /// <summary>
        /// ModuleSignature relies on this check before it takes the first linked signature.
        /// </summary>
        public bool HasModuleSignature => ModuleInfoCore.HasLinkedObjectsNotTRef(FModuleInfo.FModuleInfoToFSignatures, 1);

        /// <summary>
        /// Delegates to the supplement factory, passing this module as an IFObject.
        /// </summary>
        public T GetDriverConceptModule<T>() where T : class, IDriverConceptModule => m_SupplementCachingFailsafeObjectFactory.Create<T>((IFObject)this);

        public bool AutomaticNumber
        {
            get
            {
                CheckForIsValid();
                return ModuleInfoAttributeSet.AutomaticNumber;
            }
            set
            {
                CheckForIsValid();
                // Going through Update means assigning the current value raises no events. The
                // lambda defers the write until after BeforeModuleChanged has fired.
                Update((Action<bool>) (t => ModuleInfoAttributeSet.AutomaticNumber = t), ModuleInfoAttributeSet.AutomaticNumber, value);
            }
        }

        public int IDBNr
        {
            get
            {
                CheckForIsValid();
                return ModuleInfoAttributeSet.IDBNr;
            }
            set
            {
                CheckForIsValid();
                // Same pattern as AutomaticNumber: if IDBNr is already 5, assigning 5 raises
                // neither event.
                Update((Action<int>) (t => ModuleInfoAttributeSet.IDBNr = t), ModuleInfoAttributeSet.IDBNr, value);
            }
        }

        public void DeleteModuleInfo()
        {
            // ModuleInfoCore is re-read from the model on each use. Deletion is skipped when there
            // is no core, the core is no longer valid, or it is already deleting, so a repeated
            // call does nothing.
            if (ModuleInfoCore == null || !ModuleInfoCore.IsValidNoRef() || ModuleInfoCore.IsDeleting)
                return;
            ModuleInfoCore.Delete();
        }

        public string ModuleTypeName
        {
            get
            {
                CheckForIsValid();
                SuccessCode errorCode = SuccessCode.Success;
                // The error code starts as Success and is passed by reference. string.Empty is
                // supplied as the default value.
                return m_HwcnInfo.GetPeripheryStringAttribute("InvariantTypeName", m_ModuleModel.CpuCore, CoreObject, ref errorCode, string.Empty);
            }
        }

        public bool HasIdb
        {
            get
            {
                CheckForIsValid();
                // Idb is evaluated twice, each time creating a wrapper. The result is true only
                // when the link exists and the wrapper reports IsValid.
                return Idb != null && Idb.IsValid;
            }
        }

        public IFInstanceDataBlock? Idb
        {
            get
            {
                CheckForIsValid();
                // Returns null when no cover instance data block is linked to the module info.
                return ModuleInfoCore.HasLinkedObjectNotTRef(FModuleInfo.FModuleInfoToCoverInstanceDataBlock) ? FailsafeObjectFactory.Create<IFInstanceDataBlock>(ModuleInfoCore.GetLinkedObject(FModuleInfo.FModuleInfoToCoverInstanceDataBlock)) : null;
            }
        }

        public ICoreObject GetAdditionalCoreObject(AdditionalCoreObjects additionalCoreObjects)
        {
            // ModuleInfo is the only supported value, and every other enum value throws.
            if (additionalCoreObjects == AdditionalCoreObjects.ModuleInfo)
                return m_ModuleModel.ModuleInfoCore;
            throw new InvalidOperationException("The module does not suuport: " + additionalCoreObjects.ToString());
        }

        public void ChangeModuleInfoLink(ICoreObject targetCoreObject)
        {
            if (targetCoreObject == null)
                throw new ArgumentNullException(nameof (targetCoreObject));
            // Moves the module info link from this object to the target. The linked object must be
            // read before RemoveLink so it can be re-added on the target.
            ICoreObject linkedObject = CoreObject.GetLinkedObject(s_RelationToModuleInfo);
            CoreObject.RemoveLink(s_RelationToModuleInfo, linkedObject);
            targetCoreObject.AddLink(s_RelationToModuleInfo, linkedObject);
        }

        public IFCpu FCpu
        {
            get
            {
                CheckForIsValid();
                return FailsafeObjectFactory.Create<IFCpu>(m_ModuleModel.CpuCore);
            }
        }

        public void ReloadFromHwcn()
        {
            CheckForIsValid();
            // Both reload methods share UpdateFromHwcn and differ only in which update call they
            // pass in.
            UpdateFromHwcn((Action<IFModuleModelUpdate>) (t => t.UpdateFromHwcn()));
        }

        public void UpdateAttributeFromHwcn(string attribute)
        {
            CheckForIsValid();
            UpdateFromHwcn((Action<IFModuleModelUpdate>) (t => t.UpdateAttributeFromHwcn(attribute)));
        }

        private void UpdateFromHwcn(Action<IFModuleModelUpdate> updateMethod)
        {
            // Refreshes the model before a new update object is created from it.
            CleanUp();
            IFModuleModelUpdate moduleModelUpdate = m_FomTechnicalCoreObjectsBlFactory.CreateModuleModelUpdate(m_ModuleModel);
            // The handlers are attached only for this call and detached in finally, even if the
            // update throws, so the temporary object keeps no reference to this module.
            moduleModelUpdate.ModuleChanged += OnModuleChanged;
            moduleModelUpdate.BeforeModuleChanged += OnBeforeModuleChanged;
            try
            {
                updateMethod(moduleModelUpdate);
            }
            finally
            {
                moduleModelUpdate.ModuleChanged -= OnModuleChanged;
                moduleModelUpdate.BeforeModuleChanged -= OnBeforeModuleChanged;
            }
        }

        private void Update<T>(Action<T> valueSetter, T oldValue, T newValue) where T : IEquatable<T>
        {
            // Equal values return early. The IEquatable constraint lets Equals run without boxing
            // value types.
            if (oldValue.Equals(newValue))
                return;
            // Subscribers see the old value in BeforeModuleChanged and the new one in
            // ModuleChanged.
            OnBeforeModuleChanged(this, EventArgs.Empty);
            valueSetter(newValue);
            OnModuleChanged(this, EventArgs.Empty);
        }

        private void OnModuleChanged(object sender, EventArgs e)
        {
            // Re-raised with this module as sender, even when the event came from the update
            // object.
            ModuleChanged?.Invoke(this, e);
        }

        private void OnBeforeModuleChanged(object sender, EventArgs e)
        {
            BeforeModuleChanged?.Invoke(this, e);
        }

        private void CleanUp()
        {
            m_ModuleModel.UpdateModel();
        }

        private void OnObjectDisposed(object sender, EventArgs eventArgs)
        {
            // The handler detaches itself first, so any later disposal notice does not reach it.
            ObjectDisposed -= OnObjectDisposed;
            m_ModuleModel.OnModuleInfoDeleted -= InvokeOnModuleInfoDeleted;
            CleanUp();
        }

        private void InvokeOnModuleInfoDeleted(object sender, EventArgs e)
        {
            OnModuleInfoDeleted?.Invoke(this, e);
        }

        public HashSet<ITag> GetAssociatedTags()
        {
            IAddressModuleKnowHow addressModuleKnowHow = m_FailsafeKnowHowFactory.GetAddressModuleKnowHow(FCpu);
            // Tags are gathered for the input and output ranges through the address know-how of
            // the module's CPU. The HashSet drops a tag found in both ranges.
            return new[] { SimaticAddressRange.Input, SimaticAddressRange.Output }.SelectMany(range => addressModuleKnowHow.FindAllTagsOnModuleRange(this, range)).ToHashSet();
        }

        public bool IsValidCached
        {
            get
            {
                // Reads only the deletion flags and does not call CheckForIsValid.
                return !CoreObject.IsDeleting && !CoreObject.IsDeleted;
            }
        }
    }
}
