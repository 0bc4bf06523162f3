/*
 * Caches classifier answers while it is active: in-domain results for blocks and for core objects,
 * plus property checks and values for a fixed set of domain property ids. Activate hooks the
 * command processor's Executed event, obtains a token from OnDisposeDo with ResetCache attached,
 * and seeds one empty dictionary per known property id. ResetCache clears every dictionary, drops
 * the token and unhooks the event, so the cache can be activated again. If a command finishes
 * while the cache is still active, ThrowIfActive throws, so activation has to end inside the
 * command. While inactive, every query goes straight to the factory's classifiers and nothing is
 * stored.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier;
using System;
using System.Collections.Generic;
using IInternalClassifier = global::Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier.IInternalClassifier;

namespace Siemens.Welrator.Safety.Tia.FClassifier
{
    /// <summary>
    /// Caching of failsafe classifications in for the duration of an Command.
    /// Only one cache for a failsafe controller may be activated at a time.
    /// </summary>
    internal class FailsafeClassifierCache : Siemens.Welrator.Safety.Interface.Classifier.IFailsafeClassifierCache
    {
        /// <summary>
        /// Non-null exactly while active, because IsActive is derived from it and only ResetCache
        /// sets it back to null.
        /// </summary>
        private IDisposable m_DisposableToken;

        /// <summary>
        /// Filled lazily by IsInDomainFrom, and only while active.
        /// </summary>
        private readonly IDictionary<ICoreObject, ClassifierResult> m_IsInDomainCoreObjectCache;
        private readonly IDictionary<IBlock, ClassifierResult> m_IsInDomainBlockCache;
        /// <summary>
        /// The outer key is a property id. Only ids seeded in CacheDomainProperties have an entry,
        /// so queries for any other id bypass the cache.
        /// </summary>
        private readonly IDictionary<string, IDictionary<ICoreObject, DomainPropertyCacheElement>> m_DomainPropertyCache;

        private readonly IFClassifierFactory m_FClassifierFactory;
        private readonly ICommandProcessor m_CommandProcessor;

        public FailsafeClassifierCache(IFClassifierFactory fClassifierFactory, ICommandProcessor commandProcessor)
        {
            m_IsInDomainCoreObjectCache = new Dictionary<ICoreObject, ClassifierResult>();
            m_IsInDomainBlockCache = new Dictionary<IBlock, ClassifierResult>();
            m_DomainPropertyCache = new Dictionary<string, IDictionary<ICoreObject, DomainPropertyCacheElement>>();
            m_FClassifierFactory = fClassifierFactory;
            m_CommandProcessor = commandProcessor;
        }

        private bool IsActive
        {
            get { return m_DisposableToken != null; }
        }

        /// <summary>
        /// The steps must stay in this order: CacheDomainProperties throws unless IsActive, so the
        /// token has to be assigned before seeding. A second call without a reset in between
        /// throws.
        /// </summary>
        public IDisposable Activate()
        {
            if (IsActive)
            {
                throw new InvalidOperationException("The cache is already active");
            }

            // Hooked before the token exists, and unhooked again in ResetCache.
            m_CommandProcessor.Executed += ThrowIfActive;

            // The cache should become deactivated after the Command.
            m_DisposableToken = IecplUtilitiesWrapper.GetInstance().OnDisposeDo(ResetCache);

            // Cache known domain properties
            CacheDomainProperties();

            return m_DisposableToken;
        }

        /// <summary>
        /// Does nothing when the cache is not active. Otherwise it disposes the same token Activate
        /// returned, which a caller may also dispose directly.
        /// </summary>
        public void Deactivate()
        {
            if (m_DisposableToken != null)
            {
                m_DisposableToken.Dispose();
            }
        }

        /// <summary>
        /// Clearing the property dictionary here lets a later Activate seed the ids again without
        /// Add throwing on duplicate keys. Removing the handler stops an inactive cache from
        /// reacting to later commands.
        /// </summary>
        private void ResetCache()
        {
            m_DisposableToken = null;

            m_IsInDomainCoreObjectCache.Clear();
            m_IsInDomainBlockCache.Clear();
            m_DomainPropertyCache.Clear();

            m_CommandProcessor.Executed -= ThrowIfActive;
        }

        /// <summary>
        /// Runs after each executed command. Throwing while still active makes an activation that
        /// outlives its command fail at once.
        /// </summary>
        private void ThrowIfActive(object sender, CommandCancelEventArgs e)
        {
            if (IsActive)
            {
                throw new InvalidOperationException("The cache has to be deactivated within an command!");
            }
        }

        /// <summary>
        /// Reached only from Activate after the token is set, so this guard passes there.
        /// </summary>
        private void CacheDomainProperties()
        {
            if (!IsActive)
            {
                throw new InvalidOperationException("The cache is not active");
            }
            CacheDomainProperty("HmiRelevantFBlock");
            CacheDomainProperty("PlcSupported");
            CacheDomainProperty("IsIfrNecessary");
            CacheDomainProperty("IsHiddenFromUser");
            CacheDomainProperty("IsFailsafeCapable");
            CacheDomainProperty("IxrorioNeoSafetyPlc");
            CacheDomainProperty("FailsafeCompliant");
            CacheDomainProperty("FHACK_IgnoreTemplateParameterCheckForInstances");
            CacheDomainProperty("NotUserCallableSystemBlock");
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the id is already present, which is why
        /// ResetCache must clear before reseeding.
        /// </summary>
        private void CacheDomainProperty(string propertyId)
        {
            m_DomainPropertyCache.Add(propertyId, new Dictionary<ICoreObject, DomainPropertyCacheElement>());
        }

        /// <summary>
        /// One slot per property id and object. A null member means that part has not been computed
        /// yet.
        /// </summary>
        private class DomainPropertyCacheElement
        {
            internal ClassifierResult? HasDomainProperty { get; set; }

            /// <summary>
            /// A null value can mean "not computed" or "computed as null". In the second case the
            /// classifier is queried again on every call.
            /// </summary>
            internal object DomainPropertyValue { get; set; }
        }

        internal ClassifierResult IsInDomain(IBlock blockObj)
        {
            return IsInDomainFrom(m_IsInDomainBlockCache, IsInDomainByClassifier, blockObj);
        }

        internal ClassifierResult IsInDomain(ICoreObject subject)
        {
            return IsInDomainFrom(m_IsInDomainCoreObjectCache, IsInDomainByClassifier, subject);
        }

        /// <summary>
        /// There are three paths. With no slot (cache inactive or unknown id), the result is
        /// computed on every call. With an empty slot, it is computed and stored. Otherwise the
        /// stored result is returned; GetValueOrDefault cannot fall back here because HasValue was
        /// already checked.
        /// </summary>
        internal ClassifierResult HasDomainProperty(ICoreObject subject, string propertyId)
        {
            DomainPropertyCacheElement cacheObject;
            bool cacheObjectExists = TryGetCacheElementFor(subject, propertyId, out cacheObject);

            if (!cacheObjectExists)
            {
                return m_FClassifierFactory.GetCoreObjectDomainProperty(propertyId, subject).HasProperty(subject);
            }
            if (!cacheObject.HasDomainProperty.HasValue)
            {
                var hasDomainProperty = m_FClassifierFactory.GetCoreObjectDomainProperty(propertyId, subject).HasProperty(subject);
                cacheObject.HasDomainProperty = hasDomainProperty;
                return hasDomainProperty;
            }

            return cacheObject.HasDomainProperty.GetValueOrDefault();
        }

        /// <summary>
        /// Same scheme as HasDomainProperty, with the null-coalescing assignment storing the value
        /// on first computation.
        /// </summary>
        internal object GetDomainPropertyValue(ICoreObject subject, string propertyId)
        {
            DomainPropertyCacheElement cacheObject;
            bool cacheObjectExists = TryGetCacheElementFor(subject, propertyId, out cacheObject);

            if (!cacheObjectExists)
            {
                return m_FClassifierFactory.GetCoreObjectDomainProperty(propertyId, subject).GetValue(subject);
            }
            return cacheObject.DomainPropertyValue ?? (cacheObject.DomainPropertyValue = m_FClassifierFactory.GetCoreObjectDomainProperty(propertyId, subject).GetValue(subject));
        }

        /// <summary>
        /// Returns true only when the cache is active and the id was seeded. It creates an empty
        /// element on a subject's first lookup, so true does not mean a value is already cached.
        /// </summary>
        private bool TryGetCacheElementFor(ICoreObject subject, string propertyId, out DomainPropertyCacheElement domainPropertyCacheElement)
        {
            domainPropertyCacheElement = null;
            if (!IsActive)
            {
                return false;
            }
            IDictionary<ICoreObject, DomainPropertyCacheElement> domainPropertyCache;
            bool cacheExists = m_DomainPropertyCache.TryGetValue(propertyId, out domainPropertyCache);

            if (!cacheExists)
            {
                // No such domain property known.
                // => Go straight for the classifier.
                return false;
            }

            if (!domainPropertyCache.TryGetValue(subject, out domainPropertyCacheElement))
            {
                domainPropertyCacheElement = new DomainPropertyCacheElement();
                domainPropertyCache.Add(subject, domainPropertyCacheElement);
            }

            return true;
        }

        /// <summary>
        /// Blocks always use the IecplBlock internal classifier.
        /// </summary>
        private ClassifierResult IsInDomainByClassifier(IBlock blockObj)
        {
            IInternalClassifier internalClassifier = m_FClassifierFactory
                .GetInternalClassifier(InternalClassifier.InternalClassifierType.IecplBlock);
            return internalClassifier.IsInDomain(blockObj);
        }

        /// <summary>
        /// For core objects, the factory picks the internal classifier from the subject itself.
        /// </summary>
        private ClassifierResult IsInDomainByClassifier(ICoreObject subject)
        {
            IInternalClassifier internalClassifier = m_FClassifierFactory
                .GetInternalClassifier(subject);
            return internalClassifier.IsInDomain(subject);
        }

        /// <summary>
        /// Memoizes per subject while active, storing any result, including UNKNOWN. For example,
        /// the first IsInDomain(block) call runs the classifier and adds the entry, and a second
        /// call returns the entry without calling it. When inactive, every call runs the
        /// classifier.
        /// </summary>
        private ClassifierResult IsInDomainFrom<T>(IDictionary<T, ClassifierResult> dictionary, Func<T, ClassifierResult> classifierFunc, T subject)
        {
            if (!IsActive)
            {
                return classifierFunc(subject);
            }

            ClassifierResult isInDomain;
            if (!dictionary.TryGetValue(subject, out isInDomain))
            {
                isInDomain = classifierFunc(subject);
                dictionary.Add(subject, isInDomain);
            }
            return isInDomain;
        }
    }
}
