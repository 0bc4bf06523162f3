/*
 * Exposes the classification entry points: in-domain checks, domain property checks and values,
 * call authorization, the safety CPU classifier, and cache activation. Null arguments mostly yield
 * ClassifierResult.UNKNOWN rather than an exception. Core-object and block queries pass through a
 * single, lazily created FailsafeClassifierCache. Ident, graphic-editor object, tag, OAM block and
 * OMS object queries go directly to an internal classifier obtained from the factory. OnPostAttach
 * registers the command processor, core context and factory, which the lazy properties resolve on
 * first use.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Classifier;
using static Siemens.Welrator.Safety.Interface.Dlcs;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Interfaces.Authorization;
using Siemens.Welrator.Safety.Interfaces.IsInDomainConcept;
using Siemens.Welrator.Safety.Tia.FClassifier;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using IInternalClassifier = global::Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier.IInternalClassifier;

namespace Siemens.Welrator.Safety.Tia.FClassifier
{
    public class FailsafeClassifierService : AbstractDlc,
        IClassifier,
        IFailsafeClassifierFactory,
        IFailsafeClassifierCache,
        IServiceProvider
    {
        /// <summary>
        /// Created on first access through ClassifierCache and then shared by every activation of
        /// this service.
        /// </summary>
        private FailsafeClassifierCache m_ClassifierCache;
        /// <summary>
        /// Created on the first GetSafetyCpuClassifier call and reused afterwards.
        /// </summary>
        private ISafetyCpuClassifier m_MyCpuClassifier;
        private IFClassifierFactory m_FClassifierFactory;

        private FailsafeClassifierService()
        {
        }

        /// <summary>
        /// Returns null for every requested service type.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            return null;
        }

        ClassifierResult IClassifier.IsInDomain(ICoreObject subject)
        {
            if (subject == null)
            {
                return ClassifierResult.UNKNOWN;
            }

            return ClassifierCache.IsInDomain(subject);
        }

        /// <summary>
        /// Resolves the core context on each call. A null context ends as UNKNOWN in the next
        /// overload.
        /// </summary>
        ClassifierResult IClassifier.IsInDomain(ObjectId objId)
        {
            // try to get the core object
            var coreCtx = Resolve<ICoreContext>();
            return ((IClassifier) this).IsInDomain(objId, coreCtx);
        }

        ClassifierResult IClassifier.IsInDomain(ObjectId objId, ICoreContext coreCtx)
        {
            // .. and continue with this object
            if (coreCtx == null)
            {
                return ClassifierResult.UNKNOWN;
            }

            // If the lookup yields null, the core-object overload returns UNKNOWN.
            return ((IClassifier) this).IsInDomain(coreCtx.LookupInstance(objId));
        }

        ClassifierResult IClassifier.IsInDomain(IBlock blockObj)
        {
            if (blockObj == null)
            {
                return ClassifierResult.UNKNOWN;
            }

            return ClassifierCache.IsInDomain(blockObj);
        }

        /// <summary>
        /// This overload and the ones for graphic-editor objects, tags, OAM blocks and OMS objects
        /// bypass the cache. Each call fetches the internal classifier of a fixed type.
        /// </summary>
        ClassifierResult IClassifier.IsInDomain(IIdent ident)
        {
            if (ident == null)
            {
                return ClassifierResult.UNKNOWN;
            }

            IInternalClassifier internalClassifier = FClassifierFactory
                .GetInternalClassifier(InternalClassifier.InternalClassifierType.Ident);
            return internalClassifier.IsInDomain(ident);
        }

        ClassifierResult IClassifier.IsInDomain(IFLGObject flgObject)
        {
            if (flgObject == null)
            {
                return ClassifierResult.UNKNOWN;
            }

            IInternalClassifier internalClassifier = FClassifierFactory
                .GetInternalClassifier(InternalClassifier.InternalClassifierType.FlgObject);
            return internalClassifier.IsInDomain(flgObject);
        }

        ClassifierResult IClassifier.IsInDomain(IBLTag tagObject)
        {
            if (tagObject == null)
            {
                return ClassifierResult.UNKNOWN;
            }

            IInternalClassifier internalClassifier = FClassifierFactory
                .GetInternalClassifier(InternalClassifier.InternalClassifierType.Tag);
            return internalClassifier.IsInDomain(tagObject);
        }

        ClassifierResult IClassifier.IsInDomain(IOamBlock subject)
        {
            if (subject == null)
            {
                return ClassifierResult.UNKNOWN;
            }

            IInternalClassifier internalClassifier = FClassifierFactory
                .GetInternalClassifier(InternalClassifier.InternalClassifierType.OamBlock);
            return internalClassifier.IsInDomain(subject);
        }

        ClassifierResult IClassifier.IsInDomain(Siemens.Automation.OMSPlus.Managed.Object omsObject)
        {
            if (omsObject == null)
            {
                return ClassifierResult.UNKNOWN;
            }

            IInternalClassifier internalClassifier = FClassifierFactory
                .GetInternalClassifier(InternalClassifier.InternalClassifierType.OmsBlock);
            return internalClassifier.IsInDomain(omsObject);
        }

        /// <summary>
        /// Ident property checks are never cached.
        /// </summary>
        ClassifierResult IClassifier.HasDomainProperty(IIdent ident, string propertyId)
        {
            if ((propertyId == null) || (ident == null))
            {
                return ClassifierResult.UNKNOWN;
            }

            DomainProperties.IDomainProperty<IIdent> classifierDomainProperty = FClassifierFactory.GetIdentDomainProperty(propertyId);
            ClassifierResult result = classifierDomainProperty.HasProperty(ident);
            return result;
        }

        /// <summary>
        /// Only seeded property ids are cached, and only while the cache is active. Other queries
        /// are computed on every call.
        /// </summary>
        ClassifierResult IClassifier.HasDomainProperty(ICoreObject subject, string propertyId)
        {
            if ((propertyId == null) || (subject == null))
            {
                return ClassifierResult.UNKNOWN;
            }

            return ClassifierCache.HasDomainProperty(subject, propertyId);
        }

        ClassifierResult IClassifier.HasDomainProperty(IBlock blockObj, string propertyId)
        {
            if ((propertyId == null) || (blockObj == null))
            {
                return ClassifierResult.UNKNOWN;
            }

            // Forwards the block's CoreObject, so a null CoreObject ends as UNKNOWN in the
            // core-object overload.
            return ((IClassifier) this).HasDomainProperty(blockObj.CoreObject, propertyId);
        }

        /// <summary>
        /// Any non-null OAM block gets MEANINGLESS without consulting a classifier, and propertyId
        /// is not checked.
        /// </summary>
        ClassifierResult IClassifier.HasDomainProperty(IOamBlock subject, string propertyId)
        {
            if (subject == null)
            {
                return ClassifierResult.UNKNOWN;
            }

            return ClassifierResult.MEANINGLESS;
        }

        /// <summary>
        /// Forwards with a freshly resolved core context. That overload returns MEANINGLESS
        /// whenever the context and id are non-null, so the subject is never looked up.
        /// </summary>
        ClassifierResult IClassifier.HasDomainProperty(ObjectId subject, string propertyId)
        {
            if (propertyId == null)
            {
                return ClassifierResult.UNKNOWN;
            }

            return ((IClassifier) this).HasDomainProperty(subject, Resolve<ICoreContext>(), propertyId);
        }

        ClassifierResult IClassifier.HasDomainProperty(ObjectId subject, ICoreContext coreCtx, string propertyId)
        {
            if ((coreCtx == null) || (propertyId == null))
            {
                return ClassifierResult.UNKNOWN;
            }

            return ClassifierResult.MEANINGLESS;
        }

        ClassifierResult IClassifier.HasDomainProperty(IIdentManagerExternal blockIdentManager, string propertyId)
        {
            if (blockIdentManager == null)
            {
                return ClassifierResult.UNKNOWN;
            }

            return ClassifierResult.MEANINGLESS;
        }

        /// <summary>
        /// On null input the boxed value ClassifierResult.UNKNOWN is returned as the property
        /// value, not null.
        /// </summary>
        object IClassifier.GetDomainPropertyValue(IIdent ident, string propertyId)
        {
            if ((propertyId == null) || (ident == null))
            {
                return ClassifierResult.UNKNOWN;
            }

            DomainProperties.IDomainProperty<IIdent> domainPropertyRc = FClassifierFactory.GetIdentDomainProperty(propertyId);

            return domainPropertyRc.GetValue(ident);
        }

        object IClassifier.GetDomainPropertyValue(ICoreObject subject, string propertyId)
        {
            if ((propertyId == null) || (subject == null))
            {
                return ClassifierResult.UNKNOWN;
            }

            return ClassifierCache.GetDomainPropertyValue(subject, propertyId);
        }

        /// <summary>
        /// Unlike the other overloads, a null block throws here. A null propertyId passes through
        /// and becomes UNKNOWN in the core-object overload.
        /// </summary>
        object IClassifier.GetDomainPropertyValue(IBlock block, string propertyId)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            return ((IClassifier) this).GetDomainPropertyValue(block.CoreObject, propertyId);
        }

        /// <summary>
        /// A missing caller or callee, or a missing core object on either, yields MEANINGLESS
        /// rather than UNKNOWN. Otherwise the authorization check is chosen from the callee's core
        /// object and then applied to the pair.
        /// </summary>
        ClassifierResult IClassifier.HasCallerAuthorizationToCall(IBlock caller, IBlock callee)
        {
            if ((caller == null) || (callee == null) || (caller.CoreObject == null) || (callee.CoreObject == null))
            {
                return ClassifierResult.MEANINGLESS;
            }

            return FClassifierFactory
                .CreateAuthorizationCheck(callee.CoreObject)
                .Check(caller, callee);
        }

        ISafetyCpuClassifier IFailsafeClassifierFactory.GetSafetyCpuClassifier()
        {
            return m_MyCpuClassifier ?? (m_MyCpuClassifier = FClassifierFactory.CreateCpuClassifier());
        }

        /// <summary>
        /// Both calls go to the one shared cache, so activating again before a reset throws
        /// InvalidOperationException.
        /// </summary>
        IDisposable IFailsafeClassifierCache.Activate()
        {
            return ClassifierCache.Activate();
        }

        void IFailsafeClassifierCache.Deactivate()
        {
            ClassifierCache.Deactivate();
        }

        /// <summary>
        /// These registrations are what Resolve returns in the lazy properties. The factory is
        /// registered against the concrete FClassifierFactory type.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<ICommandProcessor>(Dlcs.CommandProcessor);
            Register<ICoreContext>(Dlcs.CoreContext);
            Register<IFClassifierFactory, FClassifierFactory>();
        }

        /// <summary>
        /// Resolved once and kept for the lifetime of the service.
        /// </summary>
        private IFClassifierFactory FClassifierFactory
        {
            get { return m_FClassifierFactory ?? (m_FClassifierFactory = Resolve<IFClassifierFactory>()); }
        }

        /// <summary>
        /// The command processor is resolved once, at construction, and the cache keeps it for
        /// hooking and unhooking Executed.
        /// </summary>
        private FailsafeClassifierCache ClassifierCache
        {
            get
            {
                return m_ClassifierCache ??
                       (m_ClassifierCache = new FailsafeClassifierCache(FClassifierFactory,
                           Resolve<ICommandProcessor>()));
            }
        }
    }
}
