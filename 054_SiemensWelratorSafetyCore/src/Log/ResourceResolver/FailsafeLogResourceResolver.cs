/*
 * Redirects lookups of log texts from one resource location to the log-formatter resource location
 * in the core library. TryResolve walks m_ResourceMap and stops at the first mapping whose match
 * check accepts the old identifier. From that mapping it builds a new identifier with the same
 * resource id under the target path. If no mapping accepts the identifier, the out value is null
 * and the result is false.
 */
using Siemens.Automation.Basics.Resources;
using Siemens.Welrator.Safety.Core.ResourceResolver;
using Siemens.Welrator.Safety.Interface;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.Log.ResourceResolver
{
	internal class FailsafeLogResourceResolver : Siemens.Automation.Basics.Resources.IResourceResolver
	{
		/// <summary>
		/// One mapping, given the listed resource ids, including the CompileHeader, CompileItems
		/// and DownloadHeader texts that the compile and download formatters use.
		/// </summary>
		private readonly IList<ResourceMapping> m_ResourceMap = new List<ResourceMapping>
		{
			new ResourceMapping(new ResourcePath(Dlcs.SafetyTiaDllName, "Siemens.Simatic.Safety.Tia.FailsafeUserFeedback"), new ResourcePath(Dlcs.SafetyCoreDllName, "Siemens.Simatic.Safety.Core.Log.Formatter.FailsafeLogFeedback"), new List<string>
			{
				"CompileHeader",
				"CompileItems",
				"DownloadHeader",
				"FActivationHeader",
				"FActivationStateActive",
				"FActivationStateInactive",
				"FConvertLogCollectiveFSignature",
				"FConvertLogCreationFailed",
				"FConvertLogEnsureCompiledConsistentV15OrHigher",
				"FConvertLogFunctionalIdenticalV15OrHigher",
				"FConvertLogListOfBlockSignatures",
				"FConvertLogOtherInstructionsV15OrHigher",
				"FConvertLogPeripheryBlocks",
				"FConvertLogPleaseDocumentV15OrHigher",
				"FConvertLogReferSafetyManual",
				"FConvertLogSafetySystemVersion",
				"FConvertLogSignatureChange",
				"FConvertLogSystemBlocks",
				"FConvertLogUserBlocks",
				"SettingsHeader",
				"SettingsStateActive",
				"SettingsStateInactive",
				"UploadHeader"
			})
		};

		/// <summary>
		/// Implemented explicitly, so it can be called only through the IResourceResolver
		/// interface.
		/// </summary>
		bool Siemens.Automation.Basics.Resources.IResourceResolver.TryResolve(ResourceIdentifier oldResourceIdentifier, out ResourceIdentifier newResourceIdentifier)
		{
			foreach (ResourceMapping current in this.m_ResourceMap)
			{
				if (current.MatchesFromResourceIdentifier(oldResourceIdentifier))
				{
					newResourceIdentifier = current.CreatesToResourceIdentifier(oldResourceIdentifier.ResourceId);
					return true;
				}
			}
			newResourceIdentifier = null;
			return false;
		}
	}
}
