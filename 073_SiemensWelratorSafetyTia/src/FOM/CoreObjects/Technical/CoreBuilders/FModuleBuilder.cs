/*
 * Builds failsafe module objects for hardware device items other than S7 controller targets. An
 * item qualifies when the classifier puts it in the domain or, failing that, when at least one
 * object is linked to it through the module-info relation. For each accepted item a module model
 * is created with its own notification service. That one model instance is shared by the FModule
 * and the FModuleChannels built beside it, while the other collaborators are held by the builder
 * and passed to every module.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.Factory;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FModuleBuilder : FailsafeCoreObjectBuilder
    {
        /// <summary>
        /// All six collaborators are required. Most are passed unchanged to each module, but the
        /// classifier is used only in the check, and the notification factory only to make a fresh
        /// service per module.
        /// </summary>
        private readonly IFailsafeKnowHowFactory m_FailsafeKnowHowFactory;
        private readonly IClassifier m_Classifier;
        private readonly IFChannelExtensionFactory m_FChannelExtensionFactory;
        private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFactory;
        private readonly IFomNotificationFactory m_FomNotificationFactory;
        private readonly IHwcnInfo m_HwcnInfo;

        public FModuleBuilder(IFailsafeObjectFactory failsafeObjectFactory, 
                              IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
                              IFailsafeKnowHowFactory failsafeKnowHowFactory,
                              IClassifier classifier,
                              IFChannelExtensionFactory fChannelExtensionFactory,
                              ISupplementCachingFailsafeObjectFactory supplementCachingFactory,
                              IFomNotificationFactory fomNotificationFactory,
                              IHwcnInfo hwcnInfo)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
            // Any null argument stops construction with an ArgumentNullException that names the
            // parameter. The base constructor has already run with its own two arguments by then.
            m_FailsafeKnowHowFactory = failsafeKnowHowFactory ??
                                       throw new ArgumentNullException("failsafeKnowHowFactory");
            m_Classifier = classifier ?? throw new ArgumentNullException("classifier");
            m_FChannelExtensionFactory = fChannelExtensionFactory ?? throw new ArgumentNullException("fChannelExtensionFactory");
            m_SupplementCachingFactory = supplementCachingFactory ?? throw new ArgumentNullException("supplementCachingFactory");
            m_FomNotificationFactory = fomNotificationFactory ?? throw new ArgumentNullException("fomNotificationFactory");
            m_HwcnInfo = hwcnInfo ?? throw new ArgumentNullException("hwcnInfo");
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // The device-item test is made on the object's type and the controller test on the
            // object itself. A controller target is therefore rejected before the classifier is
            // asked.
            if (coreObject.GetObjectType().IsTypeOf(typeof(DeviceItemData)) &&
               !coreObject.IsTypeOf(typeof(S7ControllerTargetData)))
            {
                // Only the InDomain result accepts at once. Any other classifier result falls back
                // to the module-info link test.
                if (m_Classifier.IsInDomain(coreObject) == ClassifierResult.InDomain)
                {
                    return true;
                }
                else
                {
                    if (ModuleHasModuleInfoCore(coreObject))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        private bool ModuleHasModuleInfoCore(ICoreObject moduleCore)
        {
            // Any() on the collected list is true when at least one object is linked through the
            // module-info relation.
            return moduleCore.GetLinkedObjects(FModule.s_RelationToModuleInfo).ToListAndDispose().Any();
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            var fomTechnicalCoreObjectsBlFactory = FomTechnicalCoreObjectsBlFactory;
            // The model is built once and handed to both the module and its channel collection, so
            // both share one model and one notification service.
            var moduleModel = CreateModuleModel(coreObject);
            return new FModule(coreObject,
                               fomTechnicalCoreObjectsBlFactory,
                               FailsafeObjectFactory,
                               m_FailsafeKnowHowFactory,
                               moduleModel,
                               new FModuleChannels(moduleModel, FailsafeObjectFactory, m_FChannelExtensionFactory),
                               m_SupplementCachingFactory,
                               m_HwcnInfo);
        }

        private IFModuleModel CreateModuleModel(ICoreObject coreObject)
        {
            // A new notification service is requested for every model, bound to the given core
            // object.
            return new FModuleModel(coreObject, GetFomNotificationService(coreObject));
        }

        private IFomNotificationService GetFomNotificationService(ICoreObject coreObject)
        {
            return m_FomNotificationFactory.CreateFomNotificationService(coreObject);
        }
    }

}
