/*
 * Builds the data sources used for tag-table fingerprints, chosen by the fingerprint id in the
 * computation context. OnAttach loads product version info once and stores it, and every data
 * source this factory builds itself receives that provider; before OnAttach runs the field is
 * still null. CreateDataSource checks the feature switch first and handles the tag-area
 * configuration id on its own path. Every other id works from one tag container cache, shared
 * through the context cache when one exists, whose EAMTZ tags and user constants are filtered by
 * validity before they are handed on. An id not matched by any branch ends in an exception.
 */
using System;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Utilities;
using Siemens.Welrator.PlcLanguages.TagTable;
using Siemens.Welrator.PlcLanguages.TagTableFingerprints.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.SplTagService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.Context.LifetimeControlled;


namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources
{
	/// <summary>
	/// Provides basic implementation of <see cref="IFingerprintDataSourceFactory"/> for EAMTZ-tag fingerprint computations.
	/// Creates EAMTZ-Tag-Content-specific implementations of <see cref="IFingerprintDataSource"/> at runtime .
	/// Additionally, gives access to artifacts that are of interest during the supply of data to the <see cref="IFingerprintDataSourceFactory"/>.
	/// </summary>
    internal class ContentFingerprintDataSourceFactory : AbstractDlc, IFingerprintDataSourceFactory
    {
		/// <summary>
		/// Set only in OnAttach and copied into each data source this factory creates; the
		/// predefined singletons and the tag-area configuration source do not get it.
		/// </summary>
		private IVersionInfoProvider m_VersionInfoProvider;

        /// <summary>
		/// Constructor
		/// </summary>
		internal ContentFingerprintDataSourceFactory()
		{
			// BitConverter returns bytes in host order (on little-endian, GetBytes(1) yields 01 00
			// 00 00), so a big-endian host would turn the same tag data into different fingerprint
			// bytes; the constructor refuses to create the factory there.
			if ( ! BitConverter.IsLittleEndian )
			{
				throw new InvalidOperationException("The data-sources are not prepared for BigEndian machine configurations!");
			}
		}

		/// <inheritdoc/>
		protected override bool OnAttach ()
		{

            // Single() throws unless exactly one IProductVersionInfoFactory DLC is loaded; the
            // info is created for the assembly that contains this factory.
            IProductVersionInfo productVersionInfo =
                WorkingContext.DlcManager.Load(new DlcLoadFilter{ InterfaceIds = new string[]{ typeof(IProductVersionInfoFactory).FullName } }).Cast<IProductVersionInfoFactory>().Single().CreateInstance(Assembly.GetExecutingAssembly());

            // Keeps only the product version and changeset number from the loaded info.
            m_VersionInfoProvider = new VersionInfoProviderImpl(productVersionInfo.ProductVersion, productVersionInfo.ChangesetNo);

			// The provider is already stored at this point, whatever the base implementation
			// returns.
			return base.OnAttach();
		}

		/// <inheritdoc/>
		IFingerprintDataSource IFingerprintDataSourceFactory.CreateDataSource(ConfigurationData configurationData, IFingerprintComputationContext computationContext)
		{
			if (computationContext == null) throw new ArgumentNullException("computationContext", "The parameter must not be NULL!");

			// With the feature switched off, every id, even one this factory does not know, gets
			// the invalid-data singleton and no exception is thrown.
			if ( ! TagTableFingerprintFeatureSwitches.IsTagTableFingerprintsComputationEnabled )
			{
				return InvalidFingerprintDataSource.Instance;
			}

			// This id is handled before any tag container cache is requested, so it neither
			// creates nor reads one.
			if ( computationContext.FingerprintId == TagTableFingerprintIds.TagAreaConfigurationFingerprintId )
			{
				// It is required to directly cast to ICoreObject since there might be multiple interface-implementations!
				ICoreObject tagTableCoreObject = (ICoreObject)configurationData.RawObject;

				// The SPL tag service is taken from the tag table's own working context.
				ISplTagService splTagService = GetSPLTagService(tagTableCoreObject.GetWorkingContext());

				// A classic PLC is rejected before the service is asked about the master default
				// tag table, because || stops at the first true operand.
				if ( PredicateHelper.IsClassicPLC(tagTableCoreObject) || ! splTagService.IsMasterDefaultTagTable(tagTableCoreObject) )
				{
					return NotSupportedFingerprintDataSource.Instance;
				}

				// The target is resolved once here and captured by the lambda below.
				ICoreObject targetCoreObject = tagTableCoreObject.GetTarget();

				// The lambda passes its argument straight to GetRetainMemorySize on the captured
				// target, so the value is read each time the data source calls it, not here.
				return new TagAreaConfigurationFingerprintDataSource(x => splTagService.GetRetainMemorySize(targetCoreObject, x));
			}

			// One cache serves all remaining ids, so several fingerprints computed in the same
			// context read the same tag and constant collections.
			ITagTableTagContainerCache tagTableContentContainerCache = GetOrCreateTagTableContainerCache((ICoreObject)configurationData.RawObject, computationContext.ContextCache);

			if (computationContext.FingerprintId == TagTableFingerprintIds.ValidContentFingerprintId)
			{
				// Where is deferred, so the validity filter runs when the data source enumerates
				// the tags.
				return new ContentFingerprintDataSource(tagTableContentContainerCache.EAMTZTags.Where(PredicateHelper.IsValidDataPredicate)) { VersionInfoProvider = m_VersionInfoProvider };
			}
			else if ( computationContext.FingerprintId == TagTableFingerprintIds.NameWithValidContentFingerprintId )
			{
				// It is required to directly cast to ICoreObject since there might be multiple interface-implementations!
				return new NameWithContentFingerprintDataSource(((ICoreObject)configurationData.RawObject).GetName(),
                                                                tagTableContentContainerCache.EAMTZTags.Where(PredicateHelper.IsValidDataPredicate))
                                                                { VersionInfoProvider = m_VersionInfoProvider };
			}
			else if ( computationContext.FingerprintId == TagTableFingerprintIds.ValidConstantsFingerprintId )
			{
				return new ConstantFingerprintDataSource(tagTableContentContainerCache.UserConstantTags.Where(PredicateHelper.IsValidDataPredicate)) { VersionInfoProvider = m_VersionInfoProvider };
			}
			else if ( computationContext.FingerprintId == TagTableFingerprintIds.InvalidContentFingerprintId )
			{
				// The same data source type serves both invalid ids; this one passes the invalid
				// tags and an empty constant list.
				return new InvalidContentFingerprintDataSource(tagTableContentContainerCache.EAMTZTags.Where(PredicateHelper.IsInvalidDataPredicate), Enumerable.Empty<IUserConstantFingerprintData>()) {VersionInfoProvider = m_VersionInfoProvider};
			}
			else if ( computationContext.FingerprintId == TagTableFingerprintIds.InvalidConstantsFingerprintId )
			{
				// The mirror case: no tags, only the invalid user constants.
				return new InvalidContentFingerprintDataSource(Enumerable.Empty<ITagFingerprintData>(), tagTableContentContainerCache.UserConstantTags.Where(PredicateHelper.IsInvalidDataPredicate)) {VersionInfoProvider = m_VersionInfoProvider};

			}
			else if ( computationContext.FingerprintId == TagTableFingerprintIds.CompleteContentFingerprintId )
			{
				// The complete variants pass the collections unfiltered, so invalid entries are
				// included as well.
				return new ContentFingerprintDataSource(tagTableContentContainerCache.EAMTZTags) {VersionInfoProvider = m_VersionInfoProvider};
			}
			else if ( computationContext.FingerprintId == TagTableFingerprintIds.CompleteConstantsFingerprintId )
			{
				return new ConstantFingerprintDataSource(tagTableContentContainerCache.UserConstantTags) {VersionInfoProvider = m_VersionInfoProvider};
			}
			else if ( computationContext.FingerprintId == TagTableFingerprintIds.CommentsFingerprintId )
			{
				// Only valid tags and valid constants feed the comments fingerprint.
				return new CommentFingerprintDataSource(tagTableContentContainerCache.EAMTZTags.Where(PredicateHelper.IsValidDataPredicate), tagTableContentContainerCache.UserConstantTags.Where(PredicateHelper.IsValidDataPredicate)) {VersionInfoProvider = m_VersionInfoProvider};
			}
			else if ( computationContext.FingerprintId == TagTableFingerprintIds.CompleteCommentsFingerprintId )
			{
				return new CommentFingerprintDataSource(tagTableContentContainerCache.EAMTZTags, tagTableContentContainerCache.UserConstantTags) {VersionInfoProvider = m_VersionInfoProvider};
			}
			else if ( computationContext.FingerprintId == TagTableFingerprintIds.TagTableProgramInterface )
			{
				// Unlike the comment and content ids, the program-interface id passes both
				// collections unfiltered.
				return new ProgramInterfaceFingerprintDataSource(tagTableContentContainerCache.EAMTZTags, tagTableContentContainerCache.UserConstantTags) {VersionInfoProvider = m_VersionInfoProvider};
            }
			else if (computationContext.FingerprintId == TagTableFingerprintIds.RuntimeFingerprintId)
			{
                if (PredicateHelper.IsClassicPLC((ICoreObject)configurationData.RawObject))
                {
                    return NotSupportedFingerprintDataSource.Instance;
                }

                return new RuntimeFingerprintDataSource(tagTableContentContainerCache.EAMTZTags.Where(PredicateHelper.IsValidDataPredicate)) { VersionInfoProvider = m_VersionInfoProvider };
			}

            // The message uses the id's configuration name so that the unsupported id can be
            // identified.
            throw new InvalidOperationException("Fingerprint-ID: " + FingerprintId.GetConfigurationName(computationContext.FingerprintId) + " not suported by this factory instance!");
		}

        /// <summary>
        /// Provides basic predicates.
        /// </summary>
        private static class PredicateHelper
        {
            /// <summary>
            /// Taking IDataValid lets the same method group filter both tags and user constants in
            /// Where.
            /// </summary>
            public static Boolean IsValidDataPredicate(IDataValid itemToCheck)
            {
                return itemToCheck.IsValid;
            }

            public static Boolean IsInvalidDataPredicate(IDataValid itemToCheck)
            {
                return ! itemToCheck.IsValid;
            }

            /// <summary>
            /// Determines whether a given core object represents a classic PLC-target.
            /// </summary>
            /// <param name="rawObject">The target core object to query.</param>
            /// <returns><c>true</c> if it is a classic PLC target; <c>false</c> otherwise.</returns>
            public static Boolean IsClassicPLC(ICoreObject rawObject)
            {
                // The answer comes from the target info that IecplUtilitiesFacade returns for the
                // object.
                return IecplUtilitiesFacade.Instance.GetTargetInfo(rawObject).IsClassicPLC;
            }
        }

		private static ISplTagService GetSPLTagService(IWorkingContext workingContext)
		{
			return workingContext.DlcManager.GetRequiredDlc<ISplTagService>();
 		}

		private static ITagTableTagContainerCache GetOrCreateTagTableContainerCache(ICoreObject tagTableCoreObject, IContextCache computationContextCache)
		{
			// With no context cache, each call builds a new container cache that is not stored
			// anywhere.
			if ( computationContextCache is null )
			{
				return CreateTagTableContainerCache(tagTableCoreObject);
			}

			// Has is checked before Add, so a factory is registered only once per context cache
			// and later calls reuse the same instance through Get.
			if ( ! computationContextCache.Has<ITagTableTagContainerCache>() )
			{
				computationContextCache.Add( ()=>
											 {
												 TagTableTagContainerCache result = CreateTagTableContainerCache(tagTableCoreObject);
												 // The cache instance fills both tuple slots, so the
												 // context cache holds it both as the cache and as
												 // the object it can dispose.
												 return new Tuple<ITagTableTagContainerCache, IDisposable>(result, result);
											 });
			}

			return computationContextCache.Get<ITagTableTagContainerCache>();
		}

		private static TagTableTagContainerCache CreateTagTableContainerCache(ICoreObject tagTableCoreObject)
		{
			// The normalizer reads its DLC manager from the tag table's working context.
			TagAddressNormalizer tagAddressNormalizer = new TagAddressNormalizer(Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions.GetWorkingContext(tagTableCoreObject).DlcManager);
			// NormalizeAddress is passed as a delegate, so each tag address is converted by the
			// container cache through this normalizer.
			return new TagTableTagContainerCache(tagTableCoreObject, tagAddressNormalizer.NormalizeAddress, PredicateHelper.IsClassicPLC(tagTableCoreObject));
		}

		private class TagAddressNormalizer
		{
			public TagAddressNormalizer(IDlcManager dlcManager)
			{
				m_DlcManager = dlcManager;
			}

			public Byte[] NormalizeAddress(Siemens.Automation.DomainServices.IAddressDescriptor addressDescriptor)
			{
				// The address service is loaded on first use and then kept for all later
				// addresses.
				if ( m_CustomMnemonicAdress is null )
				{
					m_CustomMnemonicAdress = LoadCustomMnemomicAddressDLC(m_DlcManager);
				}

				// The address is rendered as text in Siemens mnemonic, and its UTF-8 bytes become
				// the address bytes that the content fingerprint writes.
				String uiRepresentation = m_CustomMnemonicAdress.GetUIRepresentation(addressDescriptor, Siemens.Automation.DomainModel.Mnemonic.Siemens);
				return System.Text.Encoding.UTF8.GetBytes(uiRepresentation);
			}

			// The return type of IDlcManagerExtensions.GetRequiredDlc must be Siemens.Automation.DomainServices.ICustomMnemonicAddress
			// since Siemens.Automation.DomainServices.IAddressService is a tagging-interface only!
			private static Siemens.Automation.DomainServices.ICustomMnemonicAddress LoadCustomMnemomicAddressDLC(IDlcManager dlcManager)
			{
				// The cast throws InvalidCastException if the returned service does not implement
				// ICustomMnemonicAddress.
				return (Siemens.Automation.DomainServices.ICustomMnemonicAddress)dlcManager.GetRequiredDlc<Siemens.Automation.DomainServices.IAddressService>();
			}

			private readonly IDlcManager m_DlcManager;
			private Siemens.Automation.DomainServices.ICustomMnemonicAddress m_CustomMnemonicAdress;
		}
    }
}
