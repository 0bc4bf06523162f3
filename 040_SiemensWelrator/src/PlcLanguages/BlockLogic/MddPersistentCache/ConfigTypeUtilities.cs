/*
 * Maps a controller target's configuration object type name and version to a NameVersion and to a
 * string MDD key of the form name_major.minor.build, and parses such keys back. HwcnMetaCache
 * looks up configuration type info from the hardware meta service, either by name and version or
 * by order number. It memoizes each result in one of two dictionaries, and the order-number path
 * also fills the name/version table. Matches become signed MDDs built from their
 * non-culture-dependent attributes. HwcnMetaCacheDlc forwards calls to a cache made by
 * HwcnMetaCache_DiContainer, which lazily creates the meta service, the cache and the signature
 * generator once and shares them. Signatures are computed only when first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
    /// <summary>
    /// Provides basic functionality for handling config types, 'NameVersion', etc.
    /// </summary>
    internal static class ConfigTypeUtilities
    {
        /// <summary>
        /// Based on IHardwareConfigurationRepository.GetConfigObjectTypeName
        /// </summary>
        public static NameVersion GetConfigTypeNameAndVersion(ICoreObject controllerTarget, bool throwIfNotPossible = true)
        {
            // A null target throws whatever throwIfNotPossible says; the flag only governs targets
            // whose configuration data is incomplete.
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            var configBaseData = controllerTarget.TryGetAttributeSet<IConfigBaseData>();
            // A missing attribute set, a missing name and a missing version all count as the same
            // failure, handled by one branch.
            if (configBaseData == null || configBaseData.ConfigObjectTypeName == null || configBaseData.ConfigObjectTypeVersion == null)
            {
                if (throwIfNotPossible)
                {
                    throw new System.InvalidOperationException("Can't get IConfigBaseData.ConfigObjectTypeName from target.");
                }

                return null;
            }

            // The stored version string goes through CreateVersion, which throws ArgumentException
            // if it cannot be parsed, even when throwIfNotPossible is false.
            return new NameVersion(configBaseData.ConfigObjectTypeName, CreateVersion(configBaseData.ConfigObjectTypeVersion));
        }

        /// <summary>
        /// Generates the key for usage in MDD caching.
        /// </summary>
        public static string GenerateMddKey(ICoreObject controllerTarget, bool throwIfNotPossible = true)
        {
            // With throwIfNotPossible false, a target without configuration data yields a null key
            // instead of an exception. UpdateAllPersistentCaches_FromChangedHwcn relies on this,
            // so such targets map to null in its dictionary.
            var nameVersion = GetConfigTypeNameAndVersion(controllerTarget, throwIfNotPossible);
            if (nameVersion == null)
            {
                return null;
            }

            return GenerateMddKey(nameVersion.Name, nameVersion.Version);
        }

        /// <summary>
        /// Generates the key for usage in MDD caching.
        /// </summary>
        public static string GenerateMddKey(string configTypeName, DlcVersion configTypeVersion)
        {
            if (configTypeName == null)
            {
                throw new ArgumentNullException("configTypeName");
            }

            if (configTypeVersion == null)
            {
                throw new ArgumentNullException("configTypeVersion");
            }

            return string.Format("{0}_{1}.{2}.{3}", configTypeName, configTypeVersion.Major, configTypeVersion.Minor, configTypeVersion.Build);
        }

        /// <summary>
        /// Creates a latest <see cref="NameVersion"/> from a MDD key.
        /// </summary>
        public static NameVersion CreateLatestNameVersionFromMddKey(string mddKey)
        {
            if (mddKey == null)
            {
                throw new ArgumentNullException("mddKey");
            }

            // The last underscore is used so that names containing underscores survive:
            // "A_B_2.1.0" splits into name "A_B" and version "2.1.0". A key without any underscore
            // makes LastIndexOf return -1, and Substring then throws ArgumentOutOfRangeException.
            var lastIndexOfUnderscore = mddKey.LastIndexOf('_');
            string configTypeName = mddKey.Substring(0, lastIndexOfUnderscore);
            // Appending ".-1" restores a fourth component set to -1, which is the latest marker
            // that CreateLatestVersion uses. A key made by GenerateMddKey therefore parses back
            // into the normalized form the cache uses, for example "2.1.0" becomes "2.1.0.-1".
            string strVersion = mddKey.Substring(lastIndexOfUnderscore + 1) + ".-1";

            return CreateNameVersion(configTypeName, strVersion);
        }

        /// <summary>
        /// Creates a latest <see cref="NameVersion"/> from a <see cref="NameVersion"/>.
        /// </summary>
        public static NameVersion CreateLatestNameVersion(NameVersion nameVersion)
        {
            DlcVersion latestVersion = CreateLatestVersion(nameVersion.Version);
            return CreateNameVersion(nameVersion.Name, latestVersion);
        }

        /// <summary>
        /// Creates a latest <see cref="NameVersion"/> from a name and version.
        /// </summary>
        public static NameVersion CreateLatestNameVersion(string name, DlcVersion version)
        {
            return CreateNameVersion(name, CreateLatestVersion(version));
        }

        /// <summary>
        /// Creates <see cref="DlcVersion"/> with latest version number ('-1') from a given <see cref="DlcVersion"/>.
        /// </summary>
        public static DlcVersion CreateLatestVersion(DlcVersion version)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            return new DlcVersion(version.Major, version.Minor, version.Build, -1);
        }

        /// <summary>
        /// Creates a <see cref="NameVersion"/> from a name and a version string.
        /// </summary>
        public static NameVersion CreateNameVersion(string name, string strVersion)
        {
            DlcVersion version = CreateVersion(strVersion);
            return CreateNameVersion(name, version);
        }

        /// <summary>
        /// Creates a <see cref="NameVersion"/> from a name and a version.
        /// </summary>
        public static NameVersion CreateNameVersion(string name, DlcVersion version)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            return new NameVersion(name, version);
        }

        /// <summary>
        /// Creates a <see cref="DlcVersion"/> from a version string.
        /// </summary>
        public static DlcVersion CreateVersion(string strVersion)
        {
            if (strVersion == null)
            {
                throw new ArgumentNullException("strVersion");
            }

            // Parsing is delegated to NameVersion.CreateVersionFromString. A null result is turned
            // into an ArgumentException that quotes the input string.
            DlcVersion result = NameVersion.CreateVersionFromString(strVersion);
            if (result == null)
            {
                throw new ArgumentException("Can't create DlcVersion from string '" + strVersion + "'");
            }

            return result;
        }
    }

    /// <summary>
    /// Implementation of <see cref="IHwcnMetaCache"/>.
    /// </summary>
    internal class HwcnMetaCache : IHwcnMetaCache
    {
        /// <summary>
        /// These are the cache's dependencies: the meta service used for lookups and a factory that
        /// turns a type's name, version and filtered properties into an ISignedMdd.
        /// HwcnMetaCache_DiContainer implements them.
        /// </summary>
        internal interface IServices
        {
            IHwcnMetaService HwcnMetaService
            {
                get;
            }

            ISignedMdd Create_SignedMdd(string name, DlcVersion version, IReadOnlyList<MddPropertyInternal> mddProperties);
        }

        private readonly IServices m_Services;

        /// <summary>
        /// Values may be null so that failed lookups are remembered and not asked again. Keys here
        /// are always normalized to a fourth version component of -1.
        /// </summary>
        private readonly IDictionary<NameVersion, ISignedMdd> m_MddsByNameVersion = new Dictionary<NameVersion, ISignedMdd>();
        /// <summary>
        /// Order numbers are keys under the default string comparer, so two spellings that differ
        /// only in case are cached separately.
        /// </summary>
        private readonly IDictionary<string, ISignedMdd> m_MddsByOrderNumber = new Dictionary<string, ISignedMdd>();

        public HwcnMetaCache(IServices services)
        {
            if (services == null)
            {
                throw new ArgumentNullException("services");
            }

            m_Services = services;
        }

        public ISignedMdd TryGetMdd(NameVersion configTypeNameVersionOfTarget)
        {
            if (configTypeNameVersionOfTarget == null)
            {
                throw new ArgumentNullException("configTypeNameVersionOfTarget");
            }

            return TryGetMddByName_Cached(configTypeNameVersionOfTarget);
        }

        public ISignedMdd TryGetMdd(string orderNumber)
        {
            if (orderNumber == null)
            {
                throw new ArgumentNullException("orderNumber");
            }

            return TryGetMddByOrderNumber_Cached(orderNumber);
        }

        private ISignedMdd TryGetMddByName_Cached(NameVersion configTypeNameVersionOfTarget)
        {
            // first time - get latest version
            configTypeNameVersionOfTarget = ConfigTypeUtilities.CreateLatestNameVersion(configTypeNameVersionOfTarget);

            ISignedMdd result;
            if (!m_MddsByNameVersion.TryGetValue(configTypeNameVersionOfTarget, out result))
            {
                IConfigObjectTypeInfo typeInfo = TryGetConfigTypeByName(configTypeNameVersionOfTarget);
                result = typeInfo == null ? null : Create_SignedMdd(typeInfo);

                // A null result is stored as well. There is no removal from either table, so a
                // miss stays cached for the lifetime of this instance.
                m_MddsByNameVersion[configTypeNameVersionOfTarget] = result;
            }

            return result;
        }

        private ISignedMdd TryGetMddByOrderNumber_Cached(string orderNumber)
        {
            ISignedMdd result;
            if (!m_MddsByOrderNumber.TryGetValue(orderNumber, out result))
            {
                IConfigObjectTypeInfo typeInfo = TryGetConfigTypeByOrderNumber(orderNumber);
                result = typeInfo == null ? null : Create_SignedMdd(typeInfo);

                // A null result is cached here too, under the order number exactly as passed in.
                m_MddsByOrderNumber[orderNumber] = result;

                // A found type also seeds the name/version table under its normalized key, so a
                // later TryGetMdd(NameVersion) for that type returns this same ISignedMdd instance
                // without querying the service. Any existing entry for that key is replaced.
                if (typeInfo != null)
                {
                    NameVersion key = ConfigTypeUtilities.CreateLatestNameVersion(typeInfo.Name, typeInfo.Version);
                    m_MddsByNameVersion[key] = result;
                }
            }

            return result;
        }

        /// <summary>
        /// Tries to determine MDDs from config type name and version.
        /// Could also return older versions of MDD for same config type.
        /// Only for latest version (detected by version number '-1' from configTypeVersionOfTarget.)
        /// </summary>
        private IConfigObjectTypeInfo TryGetConfigTypeByName(NameVersion nameVersion)
        {
            return m_Services.HwcnMetaService.GetConfigObjectTypeInfo(nameVersion.Name, nameVersion.Version);
        }

        /// <summary>
        /// Tries to determine MDDs by order number.
        /// If there are multiple results (e.g. for <see cref="NameVersion"/> '-1.-1.-1' 1:n) it returns the latest one.
        /// </summary>
        private IConfigObjectTypeInfo TryGetConfigTypeByOrderNumber(string orderNumber)
        {
            IHwcnMetaService hwcnMetaService = m_Services.HwcnMetaService;
            ITypeAttributeFilter filter = hwcnMetaService.CreateTypeAttributeFilter();
            // If the service returns no filter, or AddStringFilter returns false, the lookup
            // yields null, and the caller caches that null.
            if (filter != null)
            {
                bool matches = filter.AddStringFilter("OrderNumber", orderNumber, true, false);

                if (matches)
                {
                    IReadOnlyList<IConfigObjectTypeInfo> typeInfos = hwcnMetaService.FindConfigObjectTypes(filter);
                    return TryGetNewestVersion(typeInfos);
                }
            }

            return null;
        }

        /// <summary>
        /// The winner is the candidate with the greatest name, compared case-insensitively in the
        /// invariant culture, and then the greatest version. Name outranks version: for ("A", 3.0),
        /// ("B", 0.5) and ("B", 2.0), the result is ("B", 2.0). A candidate that ties on both keeps
        /// the earlier one, and a null or empty list gives null.
        /// </summary>
        private static IConfigObjectTypeInfo TryGetNewestVersion(IReadOnlyList<IConfigObjectTypeInfo> candidates)
        {
            IConfigObjectTypeInfo result = null;

            if (candidates != null && candidates.Count > 0)
            {
                result = candidates[0];
                for (int i = 1; i < candidates.Count; ++i)
                {
                    int comparisonResult = string.Compare(candidates[i].Name, result.Name, StringComparison.InvariantCultureIgnoreCase);

                    if ((comparisonResult > 0) ||
                        ((comparisonResult == 0) && (candidates[i].Version > result.Version)))
                    {
                        result = candidates[i];
                    }
                }
            }

            return result;
        }

        private ISignedMdd Create_SignedMdd(IConfigObjectTypeInfo typeInfo)
        {
            // Culture-dependent attributes are dropped, and the rest become name, type-string and
            // value triples. ToList fixes the set at the moment the MDD is created.
            IReadOnlyList<MddPropertyInternal> mddProperties = typeInfo.TypeAttributeInfos.Cast<ITypeAttributeInfo>()
                .Where(IsSupportedProperty)
                .Select(ToMddProperty)
                .ToList();

            // Construction is left to the services, so the container decides the concrete
            // ISignedMdd, which is one whose signature is computed lazily.
            return m_Services.Create_SignedMdd(typeInfo.Name, typeInfo.Version, mddProperties);
        }

        private static MddPropertyInternal ToMddProperty(ITypeAttributeInfo attr)
        {
            // The attribute type enum is rendered through EnumConverter.ToString. The value is
            // passed through as is, and MddPropertyInternal accepts a null value.
            return new MddPropertyInternal(attr.Name, EnumConverter.ToString(attr.Type), attr.Value);
        }

        private static bool IsSupportedProperty(ITypeAttributeInfo attributeInfo)
        {
            return !attributeInfo.IsCultureDependent; // we don't include culture-dependent attributes to compute the signature
        }
    }

    /// <summary>
    /// Dlc that provides an <see cref="IHwcnMetaCache"/>.
    /// </summary>
    internal class HwcnMetaCacheDlc : ProxyDlcBase<IHwcnMetaCache>, IHwcnMetaCache
    {        
        /// <summary>
        /// TESTS ONLY!!!
        /// </summary>
        internal static System.Func<IWorkingContext, IHwcnMetaCache> CreateImplementationOverride
        {
            // When set, CreateImplementation uses this instead of the DI container. Because it is
            // static, it affects every instance of this DLC until it is reset to null.
            get;
            set;
        }

        protected override IHwcnMetaCache CreateImplementation()
        {
            if (CreateImplementationOverride != null)
            {
                return CreateImplementationOverride(WorkingContext);
            }

            // A new container is built over this DLC's working context, and its cache becomes the
            // implementation that both TryGetMdd overloads forward to.
            return HwcnMetaCache_DiContainer.Create(new Services(WorkingContext)).HwcnMetaCache;
        }

        public ISignedMdd TryGetMdd(NameVersion configTypeNameVersionOfTarget)
        {
            return Implementation.TryGetMdd(configTypeNameVersionOfTarget);
        }

        public ISignedMdd TryGetMdd(string orderNumber)
        {
            return Implementation.TryGetMdd(orderNumber);
        }

        internal class Services : DiServicesBasedOnWorkingContext, HwcnMetaCache_DiContainer.IServices
        {
            internal Services(IWorkingContext workingContext) : base(workingContext)
            {
            }

            /// <summary>
            /// Each read of this property calls LoadDlc. The container caches the result, so the
            /// load happens once per container.
            /// </summary>
            public virtual IHwcnMetaService HwcnMetaService => LoadDlc<IHwcnMetaService>("Siemens.Welrator.HwConfiguration.Basics.Meta.HwcnMetaService", null);
        }
    }

    /// <summary>
    /// One object implements the service interfaces of both HwcnMetaCache and
    /// MddPropertiesWithComputedSignature and passes itself as their services. Every member it
    /// provides is created on first access and reused afterwards.
    /// </summary>
    internal class HwcnMetaCache_DiContainer : IHwcnMetaCache_DiContainer, HwcnMetaCache.IServices, MddPropertiesWithComputedSignature.IServices
    {
        public interface IServices
        {
            IHwcnMetaService HwcnMetaService { get; }
        }
        
        private readonly IServices m_Services;

        private IHwcnMetaService m_HwcnMetaService;
        private IHwcnMetaCache m_HwcnMetaCache;
        private IMddSignatureGenerator m_MddSignatureGenerator;

        public static IHwcnMetaCache_DiContainer Create(IServices services)
        {
            return new HwcnMetaCache_DiContainer(services);
        }

        protected HwcnMetaCache_DiContainer(IServices services)
        {
            if (services == null)
            {
                throw new ArgumentNullException("services");
            }

            m_Services = services;
        }

        #region IServices (HwcnMetaCache)
        
        public IHwcnMetaService HwcnMetaService => m_HwcnMetaService ?? (m_HwcnMetaService = m_Services.HwcnMetaService);
        
        #endregion

        #region IHwcnMetaCache_DiContainer

        /// <summary>
        /// The cache receives this container as its IServices, so every MDD it builds uses the
        /// container's single meta service and signature generator.
        /// </summary>
        public IHwcnMetaCache HwcnMetaCache => m_HwcnMetaCache ?? (m_HwcnMetaCache = new HwcnMetaCache(this));

        #endregion

        #region IServices (HwcnMetaCache, MddPropertiesWithComputedSignature)

        public ISignedMdd Create_SignedMdd(string configTypeName, DlcVersion configTypeVersion, IReadOnlyList<MddPropertyInternal> mddProperties)
        {
            // The property list is wrapped in MddPropertiesFromList and then in
            // MddPropertiesWithComputedSignature, so no signature is computed here.
            return new 
                MddPropertiesWithComputedSignature
                (
                    this, 
                    Create_MddPropertiesInternal(configTypeName, configTypeVersion, mddProperties)
                );
        }

        #endregion

        #region IServices (MddPropertiesWithComputedSignature)
        
        /// <summary>
        /// This single generator instance is shared by every MDD that this container produces.
        /// </summary>
        public IMddSignatureGenerator MddSignatureGenerator => m_MddSignatureGenerator ?? (m_MddSignatureGenerator = new MddSignatureGenerator());

        #endregion

        #region Create

        private static IMddPropertiesInternal Create_MddPropertiesInternal(string configTypeName, DlcVersion configTypeVersion, IReadOnlyList<MddPropertyInternal> mddProperties)
        {
            return new MddPropertiesFromList(configTypeName, configTypeVersion, mddProperties);
        }

        #endregion
    }

    /// <summary>
    /// Internal replica of IMddProperty, it's implementation however is different from IMddProperty.
    /// </summary>
    internal class MddPropertyInternal
    {
        /// <summary>
        /// <see cref="IMddProperty.Name"/>
        /// </summary>
        public string Name
        {
            get;
        }

        /// <summary>
        /// <see cref="IMddProperty.Type"/>
        /// </summary>
        public string Type
        {
            get;
        }

        /// <summary>
        /// <see cref="IMddProperty.Value"/>
        /// </summary>
        public string Value
        {
            get;
        }

        public MddPropertyInternal(string name, string type, string value)
        {
            // Name and type are required, while the value may be null.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            Name = name;
            Type = type;
            Value = value;
        }
    }

    /// <summary>
    /// Implementation of <see cref="ISignedMdd"/>, the wan't know the signature until you access it's <see cref="Signature"/>.
    /// </summary>
    internal class MddPropertiesWithComputedSignature : ISignedMdd
    {
        internal interface IServices
        {
            IMddSignatureGenerator MddSignatureGenerator { get; }
        }

        private readonly IServices m_Services;

        /// <summary>
        /// This stays null until Signature is first read and holds the computed value after that. A
        /// null result from ComputeSignature leaves it null, so the next read computes again.
        /// </summary>
        private string m_Signature;

        public MddPropertiesWithComputedSignature(IServices services, IMddPropertiesInternal properties)
        {
            if (services == null)
            {
                throw new ArgumentNullException("services");
            }

            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            m_Services = services;

            Properties = properties;
        }

        public IMddPropertiesInternal Properties
        {
            get;
        }

        public string Signature
        {
            get
            {
                return m_Signature ?? (m_Signature = m_Services.MddSignatureGenerator.ComputeSignature(Properties));
            }
        }
    }

    /// <summary>
    /// Implementation of <see cref="ISignedMdd"/>.
    /// </summary>
    internal class MddPropertiesWithSignature : ISignedMdd
    {
        public IMddPropertiesInternal Properties
        {
            get;
        }

        public string Signature
        {
            get;
        }

        /// <summary>
        /// Unlike the computed variant, the signature is taken as given and is not checked, so it
        /// may be null.
        /// </summary>
        public MddPropertiesWithSignature(IMddPropertiesInternal properties, string signature)
        {
            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            Properties = properties;
            Signature = signature;
        }
    }
}
