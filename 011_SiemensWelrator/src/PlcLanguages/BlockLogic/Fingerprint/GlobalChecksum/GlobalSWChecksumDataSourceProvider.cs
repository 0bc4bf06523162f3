/*
 * Lists the objects under a target controller that feed the global checksum, queried one object
 * type at a time with safety objects excluded. The type order is CB, MTH, OB, FB, FC, DB, UDT,
 * Unit. Each object is wrapped in a struct that pairs it with its fingerprint container and
 * optional update service. Enumeration is lazy, and the query handler lives only while the
 * sequence is being enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.GlobalChecksum
{
    /// <summary>
    /// Pairs a core object with its fingerprint container. A null object throws
    /// ArgumentNullException.
    /// </summary>
    internal struct ChecksumElementFingerprintInfrastructure
    {
        public ChecksumElementFingerprintInfrastructure(ICoreObject coreObject)
            : this()
        {
            if (coreObject == null)
                throw new ArgumentNullException("coreObject", "The parameter must not be NULL!");
            CoreObject = coreObject;
            // The container is fetched once, at construction.
            FingerprintContainer = CoreObject.GetService<IFingerprintContainer>();
        }

        private ICoreObject CoreObject { get; set; }

        public IFingerprintContainer FingerprintContainer
        {
            get; private set;
        }

        /// <summary>
        /// Looked up on every access. It returns null when the object offers no update service.
        /// </summary>
        public IUpdateFingerprints FingerprintUpdateOrNull
        {
            get
            {
                IUpdateFingerprints fingerprintsUpdate;
                CoreObject.TryGetService(out fingerprintsUpdate);
                return fingerprintsUpdate;
            }
        }
    }

    internal class GlobalSWChecksumDataSourceProvider
    {
        private readonly ICoreObject m_Target;
        private readonly IIecplFacade m_IecplFacade;

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalSWChecksumDataSourceProvider"/> class.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="iecplFacade">The iecpl facade; the default instance is used when null.</param>
        internal GlobalSWChecksumDataSourceProvider(ICoreObject target, IIecplFacade iecplFacade = null)
        {
            m_Target = target;
            // A null facade falls back to the shared default instance.
            m_IecplFacade = iecplFacade ?? IecplUtilitiesFacade.Instance;
        }

        public IEnumerable<ChecksumElementFingerprintInfrastructure> SoftwareFingerprintsInfrastructure()
        {
            // Lazy, so each new enumeration runs all queries again.
            return OrderedObjectsForSoftwareFingerprints().Select(cob => new ChecksumElementFingerprintInfrastructure(cob));
        }

        private IEnumerable<ICoreObject> OrderedObjectsForSoftwareFingerprints()
        {
            // One parameter object is reused for every query. Only ObjectType changes between
            // queries, while the safety exclusion stays in place.
            var queryParams = new QueryParams { Exclusion = QueryFilters.Safety };
            // Inside this iterator, the handler is disposed when enumeration completes or when the
            // consumer stops early, for example on a RetryLater return.
            using (var queryHandler = new QueryHandler(m_Target, m_IecplFacade))
            {
                // Objects are yielded type by type, and that order decides the order of data in
                // the checksum.
                queryParams.ObjectType = QueryObjectType.CB;
                var coreObjects = queryHandler.ExecuteQuery(queryParams);
                foreach (var coreObject in coreObjects)
                    yield return coreObject;

                queryParams.ObjectType = QueryObjectType.MTH;
                coreObjects = queryHandler.ExecuteQuery(queryParams);
                foreach (var coreObject in coreObjects)
                    yield return coreObject;

                queryParams.ObjectType = QueryObjectType.OB;
                coreObjects = queryHandler.ExecuteQuery(queryParams);
                foreach (var coreObject in coreObjects)
                    yield return coreObject;

                queryParams.ObjectType = QueryObjectType.FB;
                coreObjects = queryHandler.ExecuteQuery(queryParams);
                foreach (var coreObject in coreObjects)
                    yield return coreObject;

                queryParams.ObjectType = QueryObjectType.FC;
                coreObjects = queryHandler.ExecuteQuery(queryParams);
                foreach (var coreObject in coreObjects)
                    yield return coreObject;

                queryParams.ObjectType = QueryObjectType.DB;
                coreObjects = queryHandler.ExecuteQuery(queryParams);
                foreach (var coreObject in coreObjects)
                    yield return coreObject;

                queryParams.ObjectType = QueryObjectType.UDT;
                coreObjects = queryHandler.ExecuteQuery(queryParams);
                foreach (var coreObject in coreObjects)
                    yield return coreObject;

                // Units are queried last, so their data follows all block and type data.
                queryParams.ObjectType = QueryObjectType.Unit;
                coreObjects = queryHandler.ExecuteQuery(queryParams);
                foreach (var coreObject in coreObjects)
                    yield return coreObject;
            }
        }
    }
}
