/*
 * Builder for failsafe CPUs. It accepts S7ControllerTargetData core objects that the classifier
 * reports as InDomain. For each accepted object it creates an FCpu with all the services held by
 * the builder, plus a DiverseModuleDeterminer built for that specific core object. The constructor
 * validates the hardware info, online DLC, classifier, customer settings factory and block service
 * before storing them.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.CustomerSpecificSettings;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.SafetyDiversity;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    /// <summary>
    /// Builder that creates a <see cref="FCpu"/>
    /// </summary>
    internal class FCpuBuilder : FailsafeCoreObjectBuilder
    {
        #region fields

        /// <summary>
        /// All these fields are assigned once in the constructor and shared by every FCpu this
        /// builder creates.
        /// </summary>
        private readonly IHwcnInfo m_HwcnInfo;
        private readonly IFOnlineDlc m_FOnlineDlc;
        private readonly IClassifier m_Classifier;
        private readonly IInterfaceCommonFactory m_InterfaceCommonFactory;
        private readonly ICustomerSpecificSettingsFactory m_CustomerSpecificSettingsFactory;
        private readonly IBlockService m_BlockService;
        #endregion

        #region ctor

        public FCpuBuilder(IFailsafeObjectFactory failsafeObjectFactory,
            IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IHwcnInfo hwcnInfo,
            IFOnlineDlc fOnlineDlc, IClassifier classifier, IInterfaceCommonFactory interfaceCommonFactory, ICustomerSpecificSettingsFactory customerSpecificSettingsFactory, IBlockService blockService)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
            // Each required service is checked in turn, and the first null one throws
            // ArgumentNullException naming that parameter.
            if (hwcnInfo == null)
            {
                throw new ArgumentNullException("hwcnInfo");
            }
            if (fOnlineDlc == null)
            {
                throw new ArgumentNullException("fOnlineDlc");
            }
            if (classifier == null)
            {
                throw new ArgumentNullException("classifier");
            }
            if (customerSpecificSettingsFactory == null)
            {
                throw new ArgumentNullException("customerSpecificSettingsFactory");
            }
            if (blockService == null)
            {
                throw new ArgumentNullException("blockService");
            }

            m_HwcnInfo = hwcnInfo;
            m_FOnlineDlc = fOnlineDlc;
            m_Classifier = classifier;
            m_CustomerSpecificSettingsFactory = customerSpecificSettingsFactory;
            m_BlockService = blockService;
            m_InterfaceCommonFactory = interfaceCommonFactory;
        }

        #endregion

        #region override FailsafeCoreObjectBuilder

        /// <see cref="FailsafeCoreObjectBuilder.CanHandleCoreObject(ICoreObject)"/>
        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // The && short-circuits, so the classifier is only asked about controller target
            // objects, and any classifier result other than InDomain rejects the object.
            return coreObject.IsTypeOf(typeof(S7ControllerTargetData)) &&
                   (m_Classifier.IsInDomain(coreObject) == ClassifierResult.InDomain);
        }

        /// <see cref="FailsafeCoreObjectBuilder.CreateFailsafeCoreObject(ICoreObject)"/>
        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // Besides the core object, the FCpu receives the base's business logic and failsafe
            // object factories, the stored services and a determiner created for this core object.
            return new FCpu(coreObject, FomTechnicalCoreObjectsBlFactory,  FailsafeObjectFactory,
                m_FOnlineDlc, m_Classifier, CreateDiverseModuleDeterminer(coreObject), m_HwcnInfo, m_InterfaceCommonFactory, m_CustomerSpecificSettingsFactory, m_BlockService);
        }

        /// <summary>
        /// A new determiner with fresh DiverseModuleBitAddresses is made for each CPU core object,
        /// while the hardware info and the failsafe object factory are shared with the builder.
        /// </summary>
        private IDiverseModuleDeterminer CreateDiverseModuleDeterminer(ICoreObject coreObject)
        {
            return new DiverseModuleDeterminer(coreObject, new DiverseModuleBitAddresses(), m_HwcnInfo, FailsafeObjectFactory);
        }
        #endregion
    }
}
