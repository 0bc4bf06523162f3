using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Fingerprint;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Supervision
{
	/// <summary>
	/// This fingerprint data source implements the fingerprinting of supervision features.
	/// If supervision is available on the target, the fingerprint data source calls the internal supervision fingerprint data source from the ProDiag DLC to get the fingerprint.
	/// </summary>
	public class SupervisionFingerprintDataSource : IFingerprintDataSource
	{
		// ProDiagSv DLC
		private const string s_InternalDataSourceServiceId = "Siemens.Welrator.Lang.ProDiagSv.DOL.Fingerprint.InternalSupervisionFingerprintDataSource";

		private readonly ICoreObject m_UserBlockCoreObject;
		private readonly IWorkingContext m_WorkingContext;

		// core and context for loading the ProDiag DLC
		internal SupervisionFingerprintDataSource(ICoreObject userBlockCoreObject, IWorkingContext workingContext)
		{
			m_UserBlockCoreObject = userBlockCoreObject ?? throw new ArgumentNullException(nameof(userBlockCoreObject));
			m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
		}

		public FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
		{
			if (dataSink == null)
			{
				throw new ArgumentNullException(nameof(dataSink));
			}
			// Targets without ProDiag support yield NotSupported before the external DLC is
			// loaded.
			if (!ProDiagFeatureSetProvider.IsProDiagAvailableOnTarget(m_UserBlockCoreObject.GetTargetInfo()))
			{
				return new FingerprintDataProviderResult(DataProviderReturnCode.NotSupported);
			}
			// A data block whose IECPL object is not an IDataBlock is not fingerprinted for
			// supervision.
			if (m_UserBlockCoreObject.IsTypeOf(typeof(DataBlockData))
			    && !(m_UserBlockCoreObject.GetIECPLObject() is IDataBlock))
			{
				return new FingerprintDataProviderResult(DataProviderReturnCode.NotSupported);
			}
			
			// Using reflection here to not take dependency on ecp.dlc.pdiagsv.dll.
			IInternalSupervisionFingerprintDataSource supervisionFingerprintDataSourceImpl =
				(IInternalSupervisionFingerprintDataSource)
				m_WorkingContext.DlcManager.Load(s_InternalDataSourceServiceId);
			// The loaded service is cast directly, so a missing or mismatched DLC surfaces as an
			// exception here.
			return supervisionFingerprintDataSourceImpl.ProvideData(m_UserBlockCoreObject, dataSink);
		}
	}
}
