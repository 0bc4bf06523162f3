/*
 * Writes a finished user data type compile back onto the type. Success means the compile reported
 * no errors. The generated blobs go into the type's plus loadable binary, and the type-info
 * download keys are stored as expando data. When the result asks for it, the modified timestamp is
 * also set and the block interface is notified. On success the program-runtime fingerprints are
 * invalidated and refreshed, and change state and the last compile timestamp are updated for
 * either outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.Compile;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
	internal class UserDataTypeCompileResultSynchronizer : ICompileResultSynchronizer
	{
		private readonly IUserDataTypeCompileResultReader m_UserDataTypeCompileResult;

		private readonly IUserDataTypeCompileResultSynchronizer m_CompileResultDataSynchronizer;

		private readonly IInternalUserDataType m_UserDataType;

		private readonly IFingerprintContainer m_FingerprintContainer;

		private readonly IUpdateFingerprints m_FingerprintUpdate;

		/// <summary>
		/// Only userDataType and fingerprintContainer are checked for null. fingerprintUpdate may
		/// be null, and the update step is then skipped.
		/// </summary>
		internal UserDataTypeCompileResultSynchronizer(IUserDataTypeCompileResultReader userDataTypeCompileResult, IUserDataTypeCompileResultSynchronizer compileResultDataSynchronizer, IInternalUserDataType userDataType, IFingerprintContainer fingerprintContainer, IUpdateFingerprints fingerprintUpdate)
		{
			m_UserDataTypeCompileResult = userDataTypeCompileResult;
			m_CompileResultDataSynchronizer = compileResultDataSynchronizer;
			m_UserDataType = userDataType ?? throw new ArgumentNullException("userDataType");
			m_FingerprintContainer = fingerprintContainer ?? throw new ArgumentNullException("fingerprintContainer");
			m_FingerprintUpdate = fingerprintUpdate;
		}

		void ICompileResultSynchronizer.Synchronize()
		{
			foreach (string error in m_UserDataTypeCompileResult.Errors)
			{
			}
			// The errors are enumerated again here, so success means the error sequence is empty.
			bool isSuccessful = !m_UserDataTypeCompileResult.Errors.Any();
			IPlusLoadableEntityCompileResultStore orCreateLoadablePlusBinary = (IPlusLoadableEntityCompileResultStore)(object)m_UserDataType.GetOrCreateLoadablePlusBinary();
			// Without a loadable binary, nothing is synchronized, and change state and timestamps
			// are not updated either.
			if (orCreateLoadablePlusBinary == null)
			{
				return;
			}
			IConfiguredTypesGenerationResult configuredTypesGenerationResult = m_UserDataTypeCompileResult.ConfiguredTypesGenerationResult;
			m_CompileResultDataSynchronizer.Synchronize((List<byte[]>)(object)configuredTypesGenerationResult.OmspBlobs, orCreateLoadablePlusBinary);
			((IExpandoAttributeAccess)m_UserDataType).SetExpandoDataRaw("OMSpTypeInfoDownloadKeys", (object)configuredTypesGenerationResult.OmspTypeInfoDownloadKeys);
			// The timestamp and the interface notification use the same new value, so the two stay
			// in step.
			if (configuredTypesGenerationResult.UpdateOmspTypeModified)
			{
				m_UserDataType.TimeStamps.Set(Timestamps.OmspTypeModified, configuredTypesGenerationResult.NewOmspTypeModified);
				((IBlockInterfaceParallelCompileSupport)(object)m_UserDataType.BlockInterface).NotifyOmspTypeModifiedUpdated(configuredTypesGenerationResult.NewOmspTypeModified);
			}
			if (isSuccessful)
			{
				UpdateFingerprints();
			}
			// These updates run for both outcomes, but only once a loadable binary exists.
			CompilerUtilities.UpdateCurrentChangeState(m_UserDataType, isSuccessful);
			CompilerUtilities.UpdateLastCompileTimestamp(m_UserDataType, isSuccessful);
		}

		private void UpdateFingerprints()
		{
			// All program-runtime fingerprints are invalidated before the optional update, so a
			// missing updater still leaves no stale values.
			m_FingerprintContainer.InvalidateFingerprints(FingerprintLists.AllProgramRuntimeFingerprints);
			m_FingerprintUpdate?.Update();
		}
	}
}
