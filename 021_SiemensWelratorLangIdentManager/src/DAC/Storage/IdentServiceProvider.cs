/*
 * Hands out the XML storage services that read, write and synchronize ident business-logic
 * objects, and the payload reader and writer for the IdentContainer, each chosen by storage
 * version. Each static factory property builds a fresh provider with its own sets of versions
 * allowed for reading, writing and synchronizing, and the private constructor checks and stores
 * them. GetIdentXmlService and GetIdentContainerXmlService first check that the requested
 * interface type is one they serve, then hand off to a private getter that picks the V14 table or
 * the table shared by V15, V18 and V19 and looks the service up by IdentBusinessLogics value. All
 * tables and payload services are static readonly, so every instance hands out the same service
 * objects and instances differ only in the versions they accept. A rejected type, a version
 * outside the provider's set for an ident service, or a missing table entry ends in
 * InvalidOperationException instead of a null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.IdentContainer;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    /// <summary>
    /// Sealed and with a private constructor, so instances come only from the static factory
    /// properties below, and callers see them as IIdentServiceProvider. Instance state is just the
    /// three version sets and a debug label for exception messages; everything the getters return
    /// comes from the static tables at the end of the class.
    /// </summary>
    internal sealed class IdentServiceProvider : IIdentServiceProvider
    {
        #region internal static members, which deliver the service providers for the supported storage versions

        /// <summary>
        /// Reads every version listed in this class (V14, V15, V18 and V19) but writes and
        /// synchronizes only V19. It differs from IdentServiceProvider_V19 only in the sync set and
        /// the debug label: here a synchronizer request for V14, V15 or V18 fails the check in
        /// GetXmlSynchronizerService, while the V19 provider accepts it.
        /// </summary>
        internal static IIdentServiceProvider IdentServiceProvider_ForUpgrade
        {
            // Each get runs the constructor again with newly built sets, so nothing is cached and
            // two reads return distinct objects that behave the same; the same holds for the other
            // factory properties.
            get
            {
                // All three sets are built with IdentXmlStorageVersionEqualityComparer as their
                // comparer, and the private getters test the requested version against them with
                // Contains before any table lookup.
                return new IdentServiceProvider(
                    supportedVersionsForRead: new PEHashSet<IIdentXmlStorageVersion>(comparer: IdentXmlStorageVersion.IdentXmlStorageVersionEqualityComparer.Instance)
                    {
                        IdentXmlStorageVersion.V14,
                        IdentXmlStorageVersion.V15,
                        IdentXmlStorageVersion.V18,
                        IdentXmlStorageVersion.V19
                    },
                    supportedVersionsForWrite: new PEHashSet<IIdentXmlStorageVersion>(comparer: IdentXmlStorageVersion.IdentXmlStorageVersionEqualityComparer.Instance)
                    {
                        IdentXmlStorageVersion.V19
                    },
                    supportedVersionsForSync: new PEHashSet<IIdentXmlStorageVersion>(comparer: IdentXmlStorageVersion.IdentXmlStorageVersionEqualityComparer.Instance)
                    {
                        IdentXmlStorageVersion.V19
                    },
                    internalDebugIdentification: "Upgrade");
            }
        }

        /// <summary>
        /// Reads and synchronizes V14 and V15 but writes only V15. Example: a synchronizer for V14
        /// passes the sync check and comes from the V14 table, while a writer for V14 throws at the
        /// write check in GetXmlWriterService, and any V18 or V19 request throws too.
        /// </summary>
        internal static IIdentServiceProvider IdentServiceProvider_V15
        {
            get
            {
                // The payload services of GetIdentContainerXmlService do not consult these sets,
                // so this provider still returns the V18 payload writer when asked for V19.
                return new IdentServiceProvider(
                    supportedVersionsForRead: new PEHashSet<IIdentXmlStorageVersion>(comparer: IdentXmlStorageVersion.IdentXmlStorageVersionEqualityComparer.Instance)
                    {
                        IdentXmlStorageVersion.V14,
                        IdentXmlStorageVersion.V15
                    },
                    supportedVersionsForWrite: new PEHashSet<IIdentXmlStorageVersion>(comparer: IdentXmlStorageVersion.IdentXmlStorageVersionEqualityComparer.Instance)
                    {
                        IdentXmlStorageVersion.V15
                    },
                    supportedVersionsForSync: new PEHashSet<IIdentXmlStorageVersion>(comparer: IdentXmlStorageVersion.IdentXmlStorageVersionEqualityComparer.Instance)
                    {
                        IdentXmlStorageVersion.V14,
                        IdentXmlStorageVersion.V15
                    },
                    internalDebugIdentification: "V15");
            }
        }

        /// <summary>
        /// Reads and synchronizes V14, V15 and V18 but writes only V18. V18 requests are served
        /// from the same shared tables as V15, so a V18 writer for FCBlock is the same object a V15
        /// writer request would return.
        /// </summary>
        internal static IIdentServiceProvider IdentServiceProvider_V18
        {
            get
            {
                return new IdentServiceProvider(
                              supportedVersionsForRead: new PEHashSet<IIdentXmlStorageVersion>(comparer: IdentXmlStorageVersion.IdentXmlStorageVersionEqualityComparer.Instance)
                                                            {
                                                                IdentXmlStorageVersion.V14,
                                                                IdentXmlStorageVersion.V15,
                                                                IdentXmlStorageVersion.V18
                                                            },
                              supportedVersionsForWrite: new PEHashSet<IIdentXmlStorageVersion>(comparer: IdentXmlStorageVersion.IdentXmlStorageVersionEqualityComparer.Instance)
                                                            {
                                                                IdentXmlStorageVersion.V18
                                                            },
                              supportedVersionsForSync: new PEHashSet<IIdentXmlStorageVersion>(comparer: IdentXmlStorageVersion.IdentXmlStorageVersionEqualityComparer.Instance)
                                                            {
                                                                IdentXmlStorageVersion.V14,
                                                                IdentXmlStorageVersion.V15,
                                                                IdentXmlStorageVersion.V18
                                                            },
                              internalDebugIdentification: "V18");
            }
        }

        /// <summary>
        /// Accepts all four versions for reading and synchronizing and only V19 for writing.
        /// IdentServiceProvider_Latest returns this property.
        /// </summary>
        internal static IIdentServiceProvider IdentServiceProvider_V19
        {
            get
            {
                return new IdentServiceProvider(
                    supportedVersionsForRead: new PEHashSet<IIdentXmlStorageVersion>(comparer: IdentXmlStorageVersion.IdentXmlStorageVersionEqualityComparer.Instance)
                    {
                        IdentXmlStorageVersion.V14,
                        IdentXmlStorageVersion.V15,
                        IdentXmlStorageVersion.V18,
                        IdentXmlStorageVersion.V19
                    },
                    supportedVersionsForWrite: new PEHashSet<IIdentXmlStorageVersion>(comparer: IdentXmlStorageVersion.IdentXmlStorageVersionEqualityComparer.Instance)
                    {
                        IdentXmlStorageVersion.V19
                    },
                    supportedVersionsForSync: new PEHashSet<IIdentXmlStorageVersion>(comparer: IdentXmlStorageVersion.IdentXmlStorageVersionEqualityComparer.Instance)
                    {
                        IdentXmlStorageVersion.V14,
                        IdentXmlStorageVersion.V15,
                        IdentXmlStorageVersion.V18,
                        IdentXmlStorageVersion.V19
                    },
                    internalDebugIdentification: "V19");
            }
        }

        /// <summary>
        /// Forwards to IdentServiceProvider_V19, so each access also builds a new V19 instance; the
        /// sets and the debug label are those of V19.
        /// </summary>
        internal static IIdentServiceProvider IdentServiceProvider_Latest => IdentServiceProvider_V19;
        #endregion

        /// <summary>
        /// Versions GetXmlReaderService accepts. It is assigned only in CheckAndInit and kept as
        /// passed, so the sets built inline by the factory properties are owned by this instance
        /// alone.
        /// </summary>
        private IEnumerable<IIdentXmlStorageVersion> m_SupportedVersionsForRead;

        /// <summary>
        /// Versions GetXmlWriterService accepts; every factory property in this class puts exactly
        /// one version here.
        /// </summary>
        private IEnumerable<IIdentXmlStorageVersion> m_SupportedVersionsForWrite;

        /// <summary>
        /// Versions GetXmlSynchronizerService accepts; only the upgrade provider has a sync set
        /// narrower than its read set.
        /// </summary>
        private IEnumerable<IIdentXmlStorageVersion> m_SupportedVersionsForSync;

        /// <summary>
        /// Label placed in the parentheses of every exception message this class builds, for
        /// example "IdentServiceProvider(V18): ...", so a failure shows which provider raised it.
        /// </summary>
        private string m_InternalDebugIdentification;

        /// <summary>
        /// Private, so the factory properties above are the only place that decides which versions
        /// a provider accepts; all checking is left to CheckAndInit.
        /// </summary>
        private IdentServiceProvider(
            IEnumerable<IIdentXmlStorageVersion> supportedVersionsForRead,
            IEnumerable<IIdentXmlStorageVersion> supportedVersionsForWrite,
            IEnumerable<IIdentXmlStorageVersion> supportedVersionsForSync,
            string internalDebugIdentification)
        {
            // Arguments are passed on by name unchanged; if CheckAndInit throws, construction
            // fails and no half-filled provider reaches a caller.
            CheckAndInit(
                supportedVersionsForRead: supportedVersionsForRead,
                supportedVersionsForWrite: supportedVersionsForWrite,
                supportedVersionsForSync: supportedVersionsForSync,
                internalDebugIdentification: internalDebugIdentification);
        }

        /// <summary>
        /// Checks the label first and then assigns the three sets in order, each with a null check.
        /// Because the label is tested first, a call with a null label and null sets reports the
        /// label. Empty sets are not rejected; they would make every request of that kind fail
        /// later at the version check.
        /// </summary>
        private void CheckAndInit(
            IEnumerable<IIdentXmlStorageVersion> supportedVersionsForRead,
            IEnumerable<IIdentXmlStorageVersion> supportedVersionsForWrite,
            IEnumerable<IIdentXmlStorageVersion> supportedVersionsForSync,
            string internalDebugIdentification)
        {
            // IsNullOrEmpty rejects both null and the empty string, and both cases are reported as
            // ArgumentNullException rather than ArgumentException.
            if (string.IsNullOrEmpty(internalDebugIdentification))
            {
                throw new ArgumentNullException(paramName: "internalDebugIdentification");
            }

            // The throw expression assigns and checks in one step; if a later argument is null,
            // the fields already set do not matter, because the constructor throws and the
            // instance is discarded.
            m_SupportedVersionsForRead = supportedVersionsForRead ?? throw new ArgumentNullException(paramName: "supportedVersionsForRead");
            m_SupportedVersionsForWrite = supportedVersionsForWrite ?? throw new ArgumentNullException(paramName: "supportedVersionsForWrite");
            m_SupportedVersionsForSync = supportedVersionsForSync ?? throw new ArgumentNullException(paramName: "supportedVersionsForSync");
            m_InternalDebugIdentification = internalDebugIdentification;
        }

        /// <inheritdoc />
        public bool IsStoredInXml(IdentBusinessLogics identBl)
        {
            // Answers from the keys of the shared V15-and-later writer table alone, whatever
            // versions this provider accepts, so every instance gives the same answer. Every key
            // of the V14 writer table also appears there, so no kind known only to V14 is reported
            // as missing.
            return IdentXmlStorageWriter.ContainsKey(key: identBl);
        }

        /// <inheritdoc />
        public ISet<int> IdentBLsStoredInXml()
        {
            // Casting to object boxes each enum key, and the cast to int then unboxes it; this
            // succeeds when the underlying type of IdentBusinessLogics is int, and any other
            // underlying type would make Cast throw InvalidCastException once enumerated. The
            // result holds the numeric values of the writer table's keys, the same source
            // IsStoredInXml uses.
            return
                System
                    .Linq
                    .Enumerable
                    .Cast<int>(System.Linq.Enumerable.Cast<object>(IdentXmlStorageWriter.Keys)).ToHashSet();
        }

        /// <inheritdoc />
        public T GetIdentXmlService<T>(IdentBusinessLogics identBl, IIdentXmlStorageVersion version) where T : class
        {
            // Works in two steps: IsXmlBasedService limits T to the three ident service
            // interfaces, then a comparison of the exact type chooses the private getter, which
            // checks the version and looks up the service for identBl. A caller asking for any
            // other type, even one the real service would also implement, gets
            // InvalidOperationException.
            Type requestedServiceType = typeof(T);
            // This check must come before the dispatch below, because the final else assumes any
            // type that reaches it is ISynchronizeIdents.
            if (!IsXmlBasedService(requestedService: requestedServiceType))
            {
                // The message takes the type name from typeof(T), which is the same type as
                // requestedServiceType.
                throw new InvalidOperationException("IdentServiceProvider(" + m_InternalDebugIdentification + "): cannot deliver Xml service: " + typeof(T).Name);
            }
            T result;
            // Comparing Type objects with == means exact identity, so the branch is taken only
            // when T is exactly ILoadIdentBLFromXml.
            if (requestedServiceType == typeof(ILoadIdentBLFromXml))
            {
                // T here is exactly the getter's return type, so the as-cast always succeeds; a
                // missing service never shows up as null because the getter throws first.
                result = GetXmlReaderService(identBl: identBl, version: version) as T;
            }
            else if (requestedServiceType == typeof(IStoreIdentBLToXmlPart))
            {
                result = GetXmlWriterService(identBl: identBl, version: version) as T;
            }
            else
            {
                // Reached only for ISynchronizeIdents, since IsXmlBasedService admitted just three
                // types and the two branches above took the other two.
                result = GetXmlSynchronizerService(identBl: identBl, version: version) as T;
            }

            return result;
        }

        /// <inheritdoc />
        public T GetIdentContainerXmlService<T>(IIdentXmlStorageVersion version) where T : class
        {
            //Limit the use of this function to the two available service in this context.
            Type requestedServiceType = typeof(T);
            // Only the two payload interfaces pass; the version is not tested against this
            // provider's sets here or in the payload getters, only mapped to the V15 or V18
            // service.
            if (!IsIdentContainerXmlService(requestedService: requestedServiceType))
            {
                throw new InvalidOperationException("IdentServiceProvider(" + m_InternalDebugIdentification + "): cannot deliver Xml service for IdentContainer: " + typeof(T).Name);
            }

            // default(T) is null because T is a class; the check above admits only the two types
            // handled below, so one of the branches always assigns result.
            T result = default(T);
            // Example: GetIdentContainerXmlService<IIdentContainerPayloadWriter>(V19) takes this
            // branch and GetIdentContainerPayloadWriter maps V19 to the V18 payload writer.
            if (requestedServiceType == typeof(IIdentContainerPayloadWriter))
            {
                result = GetIdentContainerPayloadWriter(version: version) as T;
            }
            else if (requestedServiceType == typeof(IIdentContainerPayloadReader))
            {
                // The reader path mirrors the writer path, with the same grouping of versions.
                result = GetIdentContainerPayloadReader(version: version) as T;
            }
            return result;
        }

        /// <summary>
        /// The general Xml services all need to have the signature (<see cref="IdentBusinessLogics"/>, <see cref="IIdentXmlStorageVersion"/>)
        /// </summary>
        private bool IsXmlBasedService(Type requestedService)
        {
            // Exact type comparison, so an interface derived from one of these three, or a wider
            // one the services also implement, is rejected.
            return
                requestedService == typeof(IStoreIdentBLToXmlPart) ||
                requestedService == typeof(ISynchronizeIdents) ||
                requestedService == typeof(ILoadIdentBLFromXml);
        }

        /// <summary>
        /// The Xml services for the IdentContainer need to have the signature (<see cref="IIdentXmlStorageVersion"/>)
        /// </summary>
        private bool IsIdentContainerXmlService(Type requestedService)
        {
            // Exact comparison, as in IsXmlBasedService, so only these two payload interfaces
            // pass.
            return requestedService == typeof(IIdentContainerPayloadWriter) || requestedService == typeof(IIdentContainerPayloadReader);
        }

        /// <summary>
        /// Rejects a version this provider does not read, then looks identBl up in the V14 reader
        /// table for V14 or in the shared reader table for V15, V18 and V19. Example on the V18
        /// provider: FCBlock with V18 passes the read set, takes the shared-table branch and
        /// returns FCBlockXmlStorageReader_V15.Instance; CBBlock with V14 passes the set but is
        /// missing from the V14 table, so result stays null and the method throws.
        /// </summary>
        private ILoadIdentBLFromXml GetXmlReaderService(
            IdentBusinessLogics identBl,
            IIdentXmlStorageVersion version)
        {
            // The version check comes before the lookup, so a version outside the read set fails
            // with this message even when a table holds a matching reader.
            if (!m_SupportedVersionsForRead.Contains(version))
            {
                throw new InvalidOperationException(
                    string.Format("IdentServiceProvider({0}): the requested version=[{1} for service ILoadIdentBLFromXml is not supported",
                        m_InternalDebugIdentification,
                        version.StorageVersion));
            }

            ILoadIdentBLFromXml result = null;

            // Two separate ifs rather than if/else; a version matching neither test leaves result
            // null and reaches the throw below.
            if (version.Equals(obj: IdentXmlStorageVersion.V14))
            {
                IdentXmlStorageReaderV14.TryGetValue(key: identBl, value: out result);
            }

            if (version.Equals(obj: IdentXmlStorageVersion.V15) || version.Equals(obj: IdentXmlStorageVersion.V18) || version.Equals(obj: IdentXmlStorageVersion.V19))
            {
                // TryGetValue sets result to null when identBl is not a key, so a missing kind
                // falls through to the null check instead of throwing KeyNotFoundException.
                IdentXmlStorageReader.TryGetValue(key: identBl, value: out result);
            }

            // This null check turns both an unknown kind and a version outside both groups into
            // one InvalidOperationException that names identBl.
            if (result == null)
            {
                throw new InvalidOperationException(
                    string.Format("IdentServiceProvider({0}): did not get service ILoadIdentBLFromXml for IdentbusinessLogics=[{1}]]",
                        m_InternalDebugIdentification,
                        identBl));
            }

            return result;
        }

        /// <summary>
        /// Maps by version alone: V14 and V15 go to the V15 payload writer, V18 and V19 to the V18
        /// payload writer. This provider's version sets are not consulted, so every instance
        /// returns the same writer for a given version.
        /// </summary>
        private IIdentContainerPayloadWriter GetIdentContainerPayloadWriter(IIdentXmlStorageVersion version)
        {
            IIdentContainerPayloadWriter result = null;
            // V14 shares the V15 writer, as the comment on IdentContainerPayloadWriterV15 states.
            if (version.Equals(obj: IdentXmlStorageVersion.V14) || version.Equals(obj: IdentXmlStorageVersion.V15))
            {
                result = IdentContainerPayloadWriterV15;
            }
            else if (version.Equals(obj: IdentXmlStorageVersion.V18) || version.Equals(obj: IdentXmlStorageVersion.V19))
            {
                result = IdentContainerPayloadWriterV18;
            }

            // Reached with null only for a version that equals none of the four; such a version
            // leads to InvalidOperationException.
            if (result == null)
            {
                // Unlike the ident-service messages, this one formats the version object itself
                // rather than its StorageVersion, so the text shows whatever that object's
                // ToString returns.
                throw new InvalidOperationException(
                    string.Format("IdentServiceProvider({0}): did not get service IIdentContainerPayloadWriter for version=[{1}]]",
                        m_InternalDebugIdentification,
                        version));
            }

            return result;
        }

        /// <summary>
        /// Same grouping as GetIdentContainerPayloadWriter: V14 and V15 give the V15 payload
        /// reader, V18 and V19 the V18 payload reader, and no version set of this provider is
        /// checked.
        /// </summary>
        private IIdentContainerPayloadReader GetIdentContainerPayloadReader(IIdentXmlStorageVersion version)
        {
            IIdentContainerPayloadReader result = null;
            if (version.Equals(obj: IdentXmlStorageVersion.V14) || version.Equals(obj: IdentXmlStorageVersion.V15))
            {
                result = IdentContainerPayloadReaderV15;
            }
            else if (version.Equals(obj: IdentXmlStorageVersion.V18) || version.Equals(obj: IdentXmlStorageVersion.V19))
            {
                result = IdentContainerPayloadReaderV18;
            }

            // A version outside the four listed leaves result null and throws here, so callers
            // never receive a null reader.
            if (result == null)
            {
                throw new InvalidOperationException(
                    string.Format("IdentServiceProvider({0}): did not get service IIdentContainerPayloadReader for version=[{1}]]",
                        m_InternalDebugIdentification,
                        version));
            }

            return result;
        }

        /// <summary>
        /// The returned Xml service shall only write down the Xml data; the data is created in the referenced <see cref="IdentBusinessLogics"/> ident.Body.SpecialXmlInfo
        /// </summary>
        private IStoreIdentBLToXmlPart GetXmlWriterService(
            IdentBusinessLogics identBl,
            IIdentXmlStorageVersion version)
        {
            // Every factory property puts exactly one version in the write set, so for any
            // provider in this class only one version passes here, for example only V18 on the V18
            // provider.
            if (!m_SupportedVersionsForWrite.Contains(version))
            {
                throw new InvalidOperationException(
                    string.Format("IdentServiceProvider({0}): the requested version=[{1}] for service IStoreIdentBLToXmlPart is not supported",
                        m_InternalDebugIdentification,
                        version.StorageVersion));
            }

            IStoreIdentBLToXmlPart result = null;
            // V14 requests are looked up in IdentXmlStorageWriterV14, so the V14 and later tables
            // never mix within one request.
            if (version.Equals(obj: IdentXmlStorageVersion.V14))
            {
                IdentXmlStorageWriterV14.TryGetValue(key: identBl, value: out result);
            }
            if (version.Equals(obj: IdentXmlStorageVersion.V15) || version.Equals(obj: IdentXmlStorageVersion.V18) || version.Equals(obj: IdentXmlStorageVersion.V19))
            {
                // Example: FCBlock with V19 on the V19 provider returns
                // CodeBlockOperandXmlStorageWriter_V15.Instance, the same object handed out for
                // OBBlock and MTHBlock.
                IdentXmlStorageWriter.TryGetValue(key: identBl, value: out result);
            }

            // TryGetValue leaves result null for a kind missing from the selected table; the
            // message then names both identBl and the version.
            if (result == null)
            {
                throw new InvalidOperationException(
                    string.Format("IdentServiceProvider({0}): did not get service IStoreIdentBLToXmlPart for IdentbusinessLogics=[{1}] in version=[{2}]",
                        m_InternalDebugIdentification,
                        identBl,
                        version.StorageVersion));
            }

            return result;
        }

        /// <summary>
        /// The returned Xml Syncrhonizer shall do the synchronisation for all the referenced typeds of IDent objects
        /// </summary>
        private ISynchronizeIdents GetXmlSynchronizerService(
            IdentBusinessLogics identBl,
            IIdentXmlStorageVersion version)
        {
            // Example: the upgrade provider asked for a synchronizer in V18 throws here, while the
            // V19 provider passes the same request on to the shared table.
            if (!m_SupportedVersionsForSync.Contains(version))
            {
                throw new InvalidOperationException(
                    string.Format("IdentServiceProvider({0}): the requested version=[{1}] for service ISynchronizeIdents is not supported",
                        m_InternalDebugIdentification,
                        version.StorageVersion));
            }

            ISynchronizeIdents result = null;
            // V14 requests use IdentBlSynchronizerV14, which has no entries for CBBlock, MTHBlock
            // or the kinds added in the later table, so those fail at the null check.
            if (version.Equals(obj: IdentXmlStorageVersion.V14))
            {
                IdentBlSynchronizerV14.TryGetValue(key: identBl, value: out result);
            }
            if (version.Equals(obj: IdentXmlStorageVersion.V15) || version.Equals(obj: IdentXmlStorageVersion.V18) || version.Equals(obj: IdentXmlStorageVersion.V19))
            {
                // The shared synchronizer table serves V15, V18 and V19 alike, so these versions
                // share one synchronizer per kind.
                IdentBlSynchronizer.TryGetValue(key: identBl, value: out result);
            }

            // As in the other getters, a missing table entry is turned into
            // InvalidOperationException rather than a null return.
            if (result == null)
            {
                throw new InvalidOperationException(
                    string.Format("IdentServiceProvider({0}): did not get service ISynchronizeIdents for IdentbusinessLogics=[{1}] in version=[{2}]",
                        m_InternalDebugIdentification,
                        identBl,
                        version.StorageVersion));
            }

            return result;
        }

        /// <summary>
        /// The ReaderV14 targets only V14 and shall therefore never be updated; it is represented here only for version control
        /// </summary>
        private static readonly IDictionary<IdentBusinessLogics, ILoadIdentBLFromXml> IdentXmlStorageReaderV14 = new Dictionary<IdentBusinessLogics, ILoadIdentBLFromXml>
                                                                                               {
                                                                                    { IdentBusinessLogics.Address,            AddressStorageXmlReader_V14.Instance },
                                                                                    { IdentBusinessLogics.LiteralConstant,    LiteralConstantXmlStorageReader_V14.Instance },
                                                                                    { IdentBusinessLogics.LocalConstant,      LocalConstantXmlStorageReader_V14.Instance },
                                                                                    { IdentBusinessLogics.GlobalConstant,     GlobalConstantXmlStorageReader_V14.Instance },
                                                                                    { IdentBusinessLogics.Alarm,              AlarmXmlStorageReader_V14.Instance },
                                                                                    { IdentBusinessLogics.FBBlock,            FBBlockXmlStorageReader_V14.Instance },
                                                                                    { IdentBusinessLogics.FCBlock,            FCBlockXmlStorageReader_V14.Instance },
                                                                                    { IdentBusinessLogics.OBBlock,            OBBlockXmlStorageReader_V14.Instance },
                                                                                    { IdentBusinessLogics.BlockInterfaceInfo, BlockInterfaceInfoXmlStorageReader_V14.Instance },
                                                                                    { IdentBusinessLogics.GlobalAccess,       GlobalAccessXmlStorageReader_V14.Instance },
                                                                                    { IdentBusinessLogics.DataTypeAccess,     DataTypeAccessXmlStorageReader_V14.Instance },
                                                                                    { IdentBusinessLogics.SimpleAccess,       SimpleAccessXmlStorageReader_V14.Instance },
                                                                                    { IdentBusinessLogics.InterfaceAccess,    InterfaceAccessXmlStorageReader_V14.Instance },
                                                                                    { IdentBusinessLogics.MultInstAccess,     MultInstAccessXmlStorageReader_V14.Instance },
                                                                               };

        /// <summary>
        /// The WriterV14 targets only V14 and shall therefore never be updated; it is represented here only for version control
        /// </summary>
        private static readonly IDictionary<IdentBusinessLogics, IStoreIdentBLToXmlPart> IdentXmlStorageWriterV14 = new Dictionary<IdentBusinessLogics, IStoreIdentBLToXmlPart>
                                                                                                {
                                                                                    { IdentBusinessLogics.Address,            AddressXmlStorageWriter_V14.Instance },
                                                                                    { IdentBusinessLogics.LiteralConstant,    ConstantXmlStorageWriter_V14.Instance },
                                                                                    { IdentBusinessLogics.LocalConstant,      LocalConstantXmlStorageWriter_V14.Instance },
                                                                                    { IdentBusinessLogics.GlobalConstant,     GlobalConstantXmlStorageWriter_V14.Instance },
                                                                                    { IdentBusinessLogics.Alarm,              AlarmXmlStorageWriter_V14.Instance },
                                                                                    { IdentBusinessLogics.FBBlock,            FBBlockXmlStorageWriter_V14.Instance },
                                                                                    { IdentBusinessLogics.FCBlock,            CodeBlockOperandXmlStorageWriter_V14.Instance },
                                                                                    { IdentBusinessLogics.OBBlock,            CodeBlockOperandXmlStorageWriter_V14.Instance },
                                                                                    { IdentBusinessLogics.BlockInterfaceInfo, BlockInterfaceInfoXmlStorageWriter_V14.Instance },
                                                                                    { IdentBusinessLogics.GlobalAccess,       BlockAccessXmlStorageWriter_V14.Instance },
                                                                                    { IdentBusinessLogics.DataTypeAccess,     BlockAccessXmlStorageWriter_V14.Instance },
                                                                                    { IdentBusinessLogics.SimpleAccess,       SimpleAccessXmlStorageWriter_V14.Instance },
                                                                                    { IdentBusinessLogics.InterfaceAccess,    InterfaceAccessXmlStorageWriter_V14.Instance },
                                                                                    { IdentBusinessLogics.MultInstAccess,     MultInstAccessXmlStorageWriter_V14.Instance },
                                                                               };
        /// <summary>
        /// The SynchronizerV14 targets only V14 and shall therefore never be updated; it is represented here only for version control
        /// </summary>
        private static readonly IDictionary<IdentBusinessLogics, ISynchronizeIdents> IdentBlSynchronizerV14 = new Dictionary<IdentBusinessLogics, ISynchronizeIdents>
                                                                                                 {
                                                                                    { IdentBusinessLogics.Address,            AddressBlSynchronizer_V14.Instance },
                                                                                    { IdentBusinessLogics.LiteralConstant,    ConstantBlSynchronizer_V14.Instance },
                                                                                    { IdentBusinessLogics.LocalConstant,      LocalConstantBlSynchronizer_V14.Instance },
                                                                                    { IdentBusinessLogics.GlobalConstant,     GlobalConstantBlSynchronizer_V14.Instance },
                                                                                    { IdentBusinessLogics.Alarm,              AlarmBlSynchronizer_V14.Instance },
                                                                                    { IdentBusinessLogics.FBBlock,            FBBlockBlSynchronizer_V14.Instance },
                                                                                    { IdentBusinessLogics.FCBlock,            CodeBlockOperandBlSynchronizer_V14.Instance },
                                                                                    { IdentBusinessLogics.OBBlock,            CodeBlockOperandBlSynchronizer_V14.Instance },
                                                                                    { IdentBusinessLogics.BlockInterfaceInfo, BlockInterfaceInfoBlSynchronizer_V14.Instance },
                                                                                    { IdentBusinessLogics.GlobalAccess,       BlockAccessBlSynchronizer_V14.Instance },
                                                                                    { IdentBusinessLogics.DataTypeAccess,     BlockAccessBlSynchronizer_V14.Instance },
                                                                                    { IdentBusinessLogics.SimpleAccess,       SimpleAccessBlSynchronizer_V14.Instance },
                                                                                    { IdentBusinessLogics.InterfaceAccess,    InterfaceAccessBlSynchronizer_V14.Instance },
                                                                                    { IdentBusinessLogics.MultInstAccess,     MultInstAccessBlSynchronizer_V14.Instance },
                                                                                };
        /// <summary>
        /// IdentContainer payloads of V14 and V15 are handled by the V15 writer and reader.
        /// </summary>
        private static readonly IIdentContainerPayloadWriter IdentContainerPayloadWriterV15 = IdentContainerPayloadWriter_V15.Instance;

        /// <summary>
        /// Returned by GetIdentContainerPayloadReader for V14 and V15; being static readonly, every
        /// provider instance hands out this same reader.
        /// </summary>
        private static readonly IIdentContainerPayloadReader IdentContainerPayloadReaderV15 = IdentContainerPayloadReader_V15.Instance;

        /// <summary>
        /// Reader table shared by V15, V18 and V19 requests; the branch in GetXmlReaderService is
        /// chosen by version group, so the NamedValue and NamedValueType entries backed by _V19
        /// readers are also returned for V15 and V18 requests from providers that accept those
        /// versions. Each kind has its own reader here, while the writer and synchronizer tables
        /// share some instances between kinds. Static readonly initializers run before the fields
        /// are first read, and only reads of these tables appear in this class.
        /// </summary>
        private static readonly IDictionary<IdentBusinessLogics, ILoadIdentBLFromXml> IdentXmlStorageReader = new Dictionary<IdentBusinessLogics, ILoadIdentBLFromXml>
                                                     {
                                                         { IdentBusinessLogics.Address, AddressStorageXmlReader_V15.Instance },
                                                         { IdentBusinessLogics.LiteralConstant, LiteralConstantXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.LocalConstant, LocalConstantXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.GlobalConstant, GlobalConstantXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.NamedValue, NamedValueConstantXmlStorageReader_V19.Instance },
                                                         { IdentBusinessLogics.NamedValueType, NamedValueTypeIdentXmlStorageReader_V19.Instance },
                                                         { IdentBusinessLogics.Alarm, AlarmXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.FBBlock, FBBlockXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.FCBlock, FCBlockXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.OBBlock, OBBlockXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.CBBlock, CBBlockXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.MTHBlock, MTHBlockXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.BlockInterfaceInfo, BlockInterfaceInfoXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.GlobalAccess, GlobalAccessXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.DataTypeAccess, DataTypeAccessXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.SimpleAccess, SimpleAccessXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.InterfaceAccess, InterfaceAccessXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.MultInstAccess, MultInstAccessXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.SimaticStorage, WelratorStorageXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.StructuredTagAccess, StructuredTagAccessXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.IndirectDBAccess, IndirectDbAccessXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.ReferenceOperand, ReferenceXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.Expression, ExpressionXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.ThisBlock, ThisBlockXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.DirectType, DirectTypeXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.Label, LabelXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.Instruction, InstructionXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.DataTypeBlock, DataTypeBlockXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.FBTBlock, FBTBlockXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.DepDBBlock, DepDBBlockXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.AufDBBlock, AufDBBlockXmlStorageReader_V15.Instance },
                                                         { IdentBusinessLogics.Ident, IdentXmlStorageReader_V15.Instance },
                                                     };
        /// <summary>
        /// Writer table shared by V15, V18 and V19; its keys are also what IsStoredInXml and
        /// IdentBLsStoredInXml report. Several kinds share one writer: FCBlock, OBBlock and
        /// MTHBlock use the code-block operand writer, GlobalAccess and DataTypeAccess the block
        /// access writer, DepDBBlock and AufDBBlock the DB block writer, so a change to one of
        /// these writers affects every kind mapped to it.
        /// </summary>
        private static readonly IDictionary<IdentBusinessLogics, IStoreIdentBLToXmlPart> IdentXmlStorageWriter = new Dictionary<IdentBusinessLogics, IStoreIdentBLToXmlPart>
                                                     {
                                                         { IdentBusinessLogics.Address, AddressXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.LiteralConstant, ConstantXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.LocalConstant, LocalConstantXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.GlobalConstant, GlobalConstantXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.NamedValue, NamedValueConstantXmlStorageWriter_V19.Instance },
                                                         { IdentBusinessLogics.NamedValueType, NamedValueTypeIdentXmlStorageWriter_V19.Instance },
                                                         { IdentBusinessLogics.Alarm, AlarmXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.FBBlock, FBBlockXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.FCBlock, CodeBlockOperandXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.OBBlock, CodeBlockOperandXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.CBBlock, CBBlockXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.MTHBlock, CodeBlockOperandXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.BlockInterfaceInfo, BlockInterfaceInfoXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.GlobalAccess, BlockAccessXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.DataTypeAccess, BlockAccessXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.SimpleAccess, SimpleAccessXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.InterfaceAccess, InterfaceAccessXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.MultInstAccess, MultInstAccessXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.SimaticStorage, SimaticStorageXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.StructuredTagAccess, StructuredTagAccessXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.IndirectDBAccess, IndirectDbAccessXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.ReferenceOperand, ReferenceXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.Expression, ExpressionXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.ThisBlock, ThisBlockXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.DirectType, DirectTypeXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.Label, LabelXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.Instruction, InstructionXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.DataTypeBlock, DataTypeBlockXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.FBTBlock, FBTBlockXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.DepDBBlock, DBBlockXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.AufDBBlock, DBBlockXmlStorageWriter_V15.Instance },
                                                         { IdentBusinessLogics.Ident, IdentXmlStorageWriter_V15.Instance }, 
                                                     };
        /// <summary>
        /// Synchronizer table shared by V15, V18 and V19 with the same keys as the writer table.
        /// Unlike the writer table, CBBlock here also maps to the code-block operand synchronizer,
        /// together with FCBlock, OBBlock and MTHBlock; GlobalAccess and DataTypeAccess, and
        /// DepDBBlock and AufDBBlock, again share one instance each.
        /// </summary>
        private static readonly IDictionary<IdentBusinessLogics, ISynchronizeIdents> IdentBlSynchronizer = new Dictionary<IdentBusinessLogics, ISynchronizeIdents>
                                                             {
                                                                 { IdentBusinessLogics.Address, AddressBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.LiteralConstant, ConstantBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.LocalConstant, LocalConstantBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.GlobalConstant, GlobalConstantBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.NamedValue, NamedValueConstantBlSynchronizer_V19.Instance },
                                                                 { IdentBusinessLogics.NamedValueType, NamedValueTypeIdentBlSynchronizer_V19.Instance },
                                                                 { IdentBusinessLogics.Alarm, AlarmBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.FBBlock, FBBlockBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.FCBlock, CodeBlockOperandBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.OBBlock, CodeBlockOperandBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.CBBlock, CodeBlockOperandBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.MTHBlock, CodeBlockOperandBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.BlockInterfaceInfo, BlockInterfaceInfoBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.GlobalAccess, BlockAccessBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.DataTypeAccess, BlockAccessBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.SimpleAccess, SimpleAccessBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.InterfaceAccess, InterfaceAccessBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.MultInstAccess, MultInstAccessBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.SimaticStorage, WelratorStorageBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.StructuredTagAccess, StructuredTagAccessBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.IndirectDBAccess, IndirectDbAccessBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.ReferenceOperand, ReferenceBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.Expression, ExpressionBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.ThisBlock, ThisBlockBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.DirectType, DirectTypeBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.Label, LabelBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.Instruction, InstructionBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.DataTypeBlock, DataTypeBlockBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.FBTBlock, FBTBlockBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.DepDBBlock, DBBlockBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.AufDBBlock, DBBlockBlSynchronizer_V15.Instance },
                                                                 { IdentBusinessLogics.Ident, IdentBlSynchronizer_V15.Instance }, 
                                                             };
        /// <summary>
        /// Returned by GetIdentContainerPayloadWriter for both V18 and V19, so payloads of these
        /// two versions are written by one service.
        /// </summary>
        private static readonly IIdentContainerPayloadWriter IdentContainerPayloadWriterV18 = IdentContainerPayloadWriter_V18.Instance;

        /// <summary>
        /// Returned by GetIdentContainerPayloadReader for V18 and V19; like the other payload
        /// fields it is static readonly and shared by all provider instances.
        /// </summary>
        private static readonly IIdentContainerPayloadReader IdentContainerPayloadReaderV18 = IdentContainerPayloadReader_V18.Instance;
    }
}
