namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.OOP
{
	using Siemens.Automation.Basics;
	using Siemens.Automation.Basics.DataBinding;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.Lang.Model.OOP;
	using Siemens.Welrator.PlcLanguages.Fingerprints;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
	using System;
	using System.Text;

	/// <summary>
	/// The data source to acquire the required data for fingerprinting of a PLCLang class block.
	/// </summary>
	internal class ClassBlockFingerprintDataSource : IFingerprintDataSource
	{
		private readonly ICoreObject m_UserBlockCoreObject;
		private readonly IFingerprintComputationContext m_ComputationContext;

		/// <summary>
		/// Creates a new instance with the specified raw core object of the user block.
		/// </summary>
		/// <param name="rawCoreObject">The CMT of the PLCLang class block.</param>
		/// <param name="computationContext">The computation context of the Fingerprint.</param>
		public ClassBlockFingerprintDataSource(ICoreObject rawCoreObject, IFingerprintComputationContext computationContext)
		{
			if (rawCoreObject == null)
			{
				throw new ArgumentNullException("rawCoreObject");
			}
			this.m_UserBlockCoreObject = rawCoreObject;
			this.m_ComputationContext = computationContext;
		}

		#region IFingerprintDataSource implementation

		/// <summary>
		/// Provides data.
		/// </summary>
		/// <param name="dataSink">The targeted data sink. May not be <c>null</c>.</param>
		public FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
		{
			if (dataSink == null)
			{
				throw new ArgumentNullException("dataSink");
			}

			// Methods are read through materialized shared subtrees; a class with no linked method
			// collection contributes no bytes but still reports no errors.
			using (ICoreObjectCollection col = m_UserBlockCoreObject.TryGetLinkedObjects(ClassData.Methods, GetLinkedObjectsFlags.MaterializeSharedSubtrees))
			{
				if (col != null)
				{
					foreach (ICoreObject methodCoreObject in col)
					{
						// The cast yields null if the method exposes no property container, so the
						// next call would throw rather than skip the method.
						IPropertyContainer methodProperties = methodCoreObject.GetCoreService(typeof(IPropertyContainer)) as IPropertyContainer;
						IPropertyAdapter fingerprintPropertyAdapter = null;
						Object fingerprintPropertyValue = null;
						try
						{
							// Reading the adapter or its value can fail while the DLC manager is
							// still starting; that case is reported as a retry instead of an
							// error.
							fingerprintPropertyAdapter = methodProperties.TryGetAdapter("PlcLanguages.Fingerprints.FingerprintProperty.Interface");
							fingerprintPropertyValue = fingerprintPropertyAdapter == null ? null : fingerprintPropertyAdapter.PropertyValue;
						}
						catch (DlcManagerInitException)
						{
							// Returning here abandons the whole class, so bytes already added for
							// earlier methods stay in the sink for this attempt.
							return new FingerprintDataProviderResult(DataProviderReturnCode.RetryNextTime);
						}

						if (fingerprintPropertyValue != null)
						{
							// Each method fingerprint is added as UTF-8 text followed by a tab, so
							// adjacent values stay separated; methods without a value add nothing,
							// not even the tab.
							dataSink.AddData(Encoding.UTF8.GetBytes(fingerprintPropertyValue + "\t"));
						}
					}
				}
			}

			return new FingerprintDataProviderResult(DataProviderReturnCode.NoErrors);
		}

		#endregion
	}
}
