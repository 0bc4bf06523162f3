namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.LibraryType
{
	using System;
	using System.Globalization;
	using Siemens.Automation.CommonServices.Library;
	using Siemens.Automation.CommonServices.Library.Model;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Extensions;
	using Siemens.Welrator.PlcLanguages.Fingerprints;
	using Siemens.Welrator.PlcLanguages.PLInternal;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

	/// <summary>
	/// The data source to acquire the required data for fingerprinting of a LibraryType block.
	/// </summary>
	internal class FingerprintDataSource : IFingerprintDataSource
	{
		/// <summary>
		/// The CMT coming from the code editor to support a PLCLang block of type LibraryType.
		/// </summary>
		private readonly ICoreObject m_CoreObject;

		/// <summary>
		/// The CMT of the Type that the given instance core object is linked to.
		/// May be <c>null</c> if no such type got found.
		/// </summary>
		private readonly ICoreObject m_TypeCoreObject;

		/// <summary>
		/// The CMT of the Version that the given instance core object is linked to.
		/// May be <c>null</c> if no such version got found.
		/// </summary>
		private readonly ICoreObject m_VersionCoreObject;

		/// <summary>
		/// The literal content of the identification for the LibraryType comment fingerprintDataSource.
		/// This must not be changed ever without changing the Version of the LibraryTypeExtraChange too.
		/// </summary>
		private static readonly byte[] s_LibraryTypeCommentIdentification = new byte[] { 0x47, 0x67, 0xA9, 0xFA, 0xCC, 0xED, 0x40, 0xD5, 0x42, 0x3F, 0xA7, 0x17, 0x79, 0x5F, 0x95, 0xF3 };

		/// <summary>
		/// The literal content of the identification for the LibraryTypeVersion comment fingerprintDataSource.
		/// This must not be changed ever without changing the Version of the LibraryTypeEdit too.
		/// </summary>
		private static readonly byte[] s_LibraryTypeVersionCommentIdentification = new byte[] { 0x33, 0x3E, 0xDF, 0x2E, 0x0D, 0x5B, 0x92, 0x84, 0xD7, 0x22, 0xC3, 0xC3, 0x76, 0xCC, 0xE8, 0xFE };

		/// <summary>
		/// Creates a new instance with the specified raw core object of the LibraryType.
		/// </summary>
		/// <param name="coreObject">The core object of the LibraryType. May not be <c>null</c>.</param>
		/// <exception cref="ArgumentNullException"><paramref name="coreObject"/> is <c>null</c>.</exception>
		public FingerprintDataSource(ICoreObject coreObject)
		{
			if (coreObject == null)
			{
				throw new ArgumentNullException("coreObject");
			}
			m_CoreObject = coreObject;

			// Type and version stay null when no by-copy instance or version is found, and
			// ProvideData then returns to user context.
			IByCopyInstanceObject byCopyInstanceObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(m_CoreObject);
			if (byCopyInstanceObject != null)
			{
				IVersionObject versionObject;
				// The instance's own version link is tried first, and the inverse visible-part
				// link only when that fails.
				if (byCopyInstanceObject.TryGetVersion(out versionObject) ||
					TryGetVersionViaVisiblePartsInverse(m_CoreObject, out versionObject))
				{
					m_VersionCoreObject = versionObject.CoreObject;
					ITypeObject typeObject = versionObject.GetTypeObject();
					// The type object is assumed to be non-null for any found version; a null
					// value would throw here in the constructor.
					m_TypeCoreObject = typeObject.CoreObject;
				}
			}
		}

		#region IFingerprintDataSource implementation

		/// <summary>
		/// Provides data.
		/// </summary>
		/// <param name="dataSink">The targeted data sink. May not be <c>null</c>.</param>
		/// <exception cref="ArgumentNullException"><paramref name="dataSink"/> is <c>null</c>.</exception>
		public FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
		{
			if (dataSink == null)
			{
				throw new ArgumentNullException("dataSink");
			}

			bool enabledTimeDriven = LibraryTypes.LibraryTypeHelper.EnabledCoreObjectType(m_CoreObject);

			// Library type data is provided only when the object type is enabled and both type and
			// version were resolved; otherwise nothing is added.
			bool specificCondition = enabledTimeDriven && m_TypeCoreObject != null && m_VersionCoreObject != null;
			if (specificCondition)
			{
				// Type name, type comment, version number, version comment, author and state are
				// added in this order, and reordering them changes every fingerprint.
				ProvideDataForTypeName(dataSink);
				ProvideDataForTypeComment(dataSink);
				ProvideDataForVersionNumber(dataSink);

				ProvideDataForVersionComment(dataSink);
				ProvideDataForVersionAuthor(dataSink);
				ProvideDataForState(dataSink);

				return new FingerprintDataProviderResult(DataProviderReturnCode.NoErrors);
			}

			// Nothing is added on this path, and the decision is left to the user context instead
			// of reporting an error or retry.
			return new FingerprintDataProviderResult(DataProviderReturnCode.ReturnToUserContext);
		}

		#endregion

		#region private methods

		/// <summary>
		/// Tries to get the Version Object via the core edit link with the LibraryTypeInstance.VisiblePartInverse.
		/// </summary>
		/// <param name="coreObject">The object with the core edit link.</param>
		/// <param name="versionObject">The retrieved Version Object.</param>
		/// <returns><c>True</c> if a Version-Object could be retrieved, <c>false</c> otherwise.</returns>
		private bool TryGetVersionViaVisiblePartsInverse(ICoreObject coreObject, out IVersionObject versionObject)
		{
			bool result = false;
			using (ICoreObjectCollection versions = coreObject.TryGetLinkedObjects(CoreLibraryObject.VisiblePartInverse, GetLinkedObjectsFlags.MaterializeSharedSubtrees))
			{
				// Only exactly one inverse link is accepted; none or several are treated as having
				// no version.
				if ((versions != null) && (versions.Count == 1))
				{
					// Success also requires the linked object to resolve to a by-copy version
					// object.
					versionObject = IecplLibraryTypeHelper.GetByCopyVersionObjectFromVersionCoreObject(versions[0]);
					result = versionObject != null;
				}
				else
				{
					versionObject = null;
				}
			}

			return result;
		}

		private void ProvideDataForTypeName(IFingerprintDataSink dataSink)
		{
			string name = m_TypeCoreObject.GetName();
			FingerprintExtensions.AddString(dataSink, name);
		}

		private void ProvideDataForTypeComment(IFingerprintDataSink dataSink)
		{
			// LibraryType Type Comment
			CoreTextAttribute typeComment = m_TypeCoreObject.GetCoreAttributes().Comment;
			// beware : we have to use the editing culture to compare, not the current UI culture !
			CultureInfo activeCulture = m_TypeCoreObject.GetCultureManager().EditingCulture;
			CoreTextIdentification datasourceSpecificIdentification = new CoreTextIdentification();
			// The fixed identification separates the type comment from the version comment in the
			// sink, and changing its bytes changes every fingerprint that contains it.
			datasourceSpecificIdentification.Identification = s_LibraryTypeCommentIdentification;

			CoreTextAttributeDataSource dataSource = new CoreTextAttributeDataSource(typeComment, datasourceSpecificIdentification, activeCulture.Name);
			dataSink.AddData(dataSource);
		}

		private void ProvideDataForVersionNumber(IFingerprintDataSink dataSink)
		{
			IVersionInfo versionInfo = m_VersionCoreObject.GetAttributeSet<IVersionInfo>();
			// Major, minor and build are added as three separate integers in this order; any
			// revision part of the version is not included.
			FingerprintExtensions.AddInt(dataSink, (Int32)versionInfo.Version.Major);
			FingerprintExtensions.AddInt(dataSink, (Int32)versionInfo.Version.Minor);
			FingerprintExtensions.AddInt(dataSink, (Int32)versionInfo.Version.Build);
		}

		private void ProvideDataForVersionComment(IFingerprintDataSink dataSink)
		{
			// LibraryType Version Comment
			CoreTextAttribute versionComment = m_VersionCoreObject.GetCoreAttributes().Comment;
			// beware : we have to use the editing culture to compare, not the current UI culture !
			CultureInfo activeCulture = m_VersionCoreObject.GetCultureManager().EditingCulture;
			CoreTextIdentification datasourceSpecificIdentification = new CoreTextIdentification();
			// This identification differs from the one for the type comment, so equal texts in
			// type and version comments are still told apart.
			datasourceSpecificIdentification.Identification = s_LibraryTypeVersionCommentIdentification;

			CoreTextAttributeDataSource dataSource = new CoreTextAttributeDataSource(versionComment, datasourceSpecificIdentification, activeCulture.Name);
			dataSink.AddData(dataSource);
		}

		private void ProvideDataForVersionAuthor(IFingerprintDataSink dataSink)
		{
			ICoreAttributes coreAttributes = m_VersionCoreObject.GetCoreAttributes();
			FingerprintExtensions.AddString(dataSink, coreAttributes.Author);
		}

		private void ProvideDataForState(IFingerprintDataSink dataSink)
		{
			ICoreLibObjectAttributes libObjectAttributes = m_VersionCoreObject.GetAttributeSet<ICoreLibObjectAttributes>();
			// The state enum is added as its integer value, so renumbering enum members changes
			// the fingerprint.
			FingerprintExtensions.AddInt(dataSink, (int)libObjectAttributes.State);
		}

		#endregion

		/// <summary>
		/// This class implements the interface <c>Siemens.Simatic.PlcLanguages.Fingerprints.IContentIdentificationProvider</c>.
		/// This is a helper class for the implementation of the LibraryType's Comment and Version Comment.
		/// </summary>
		private sealed class CoreTextIdentification : IContentIdentificationProvider
		{
			/// <summary>
			/// Gets or sets an identification byte array for a specific <c>Siemens.Simatic.PlcLanguages.Fingerprints.SpecializedDataSource</c>.
			/// </summary>
			public byte[] Identification
			{
				get;
				set;
			}

			/// <summary>
			/// Provides a specific identification to the <c>Siemens.Simatic.PlcLanguages.Fingerprints.IFingerprintDataSink</c>.
			/// </summary>
			byte[] IContentIdentificationProvider.Identification()
			{
				// The explicit implementation returns the array that was stored, without copying
				// it.
				return this.Identification;
			}
		}
	}
}
