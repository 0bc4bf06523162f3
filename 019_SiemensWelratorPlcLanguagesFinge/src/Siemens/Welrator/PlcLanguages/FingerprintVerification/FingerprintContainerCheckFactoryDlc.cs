/*
 * Creates fingerprint container checks. Each check gets a delegate that builds
 * FingerprintContainer objects in standard operation mode. These containers need the
 * infrastructure services that are loaded only in OnPostAttach. So attach must happen before any
 * created check computes fingerprints.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.FingerprintService;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Verification;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.FingerprintVerification
{
	/// <summary>
	/// Dlc to create instances of <see cref="IFingerprintContainerCheck"/>.
	/// </summary>
	internal sealed class FingerprintContainerCheckFactoryDlc : AbstractDlc, IFingerprintContainerCheckFactory
	{
		private IFingerprintInfrastructureServices m_InfrastructureServices;
		private readonly Func<ConfigurationData, Func<long>, IFingerprintContainer> m_FingerprintContainerFactoryFunc;
		private static readonly DlcLoadFilter s_InfrastrucutreServiceLoadFiler = new DlcLoadFilter { InterfaceIds = new[] { typeof(IFingerprintInfrastructureServices).FullName } };
		private static readonly Func<FingerprintInfrastructureOperationMode> s_StandardOperationModeFunc = () => FingerprintInfrastructureOperationMode.Standard;

		public FingerprintContainerCheckFactoryDlc() 
		{
			// Binding the delegate once lets every check instance share one factory, which reads
			// m_InfrastructureServices on each call rather than keeping the value from
			// construction time.
			m_FingerprintContainerFactoryFunc = FingerprintContainerFactory;
		}

		protected override void OnPostAttach()
		{
			base.OnPostAttach();

			// Single throws unless exactly one loaded DLC matches the interface filter.
			m_InfrastructureServices = (IFingerprintInfrastructureServices)WorkingContext.DlcManager.Load(s_InfrastrucutreServiceLoadFiler).Single();
		}

		#region IFingerprintContainerCheckFactory Members

		/// <summary>
		/// Creates a new instance of the <see cref="IFingerprintContainerCheck"/>
		/// </summary>
		IFingerprintContainerCheck IFingerprintContainerCheckFactory.CreateInstance()
		{
			return new FingerprintContainerCheck(m_FingerprintContainerFactoryFunc);
		}

		#endregion IFingerprintContainerCheckFactory Members

		#region Private methods

		private IFingerprintContainer FingerprintContainerFactory(ConfigurationData configuration, Func<long> dataVersionGenerator)
		{
			// The configuration is wrapped in a lambda that always returns the same object, and
			// the caller's data version generator is passed through unchanged.
			return new FingerprintContainer(() => configuration, m_InfrastructureServices, dataVersionGenerator, s_StandardOperationModeFunc);
		}

		#endregion Private methods
	}
}
