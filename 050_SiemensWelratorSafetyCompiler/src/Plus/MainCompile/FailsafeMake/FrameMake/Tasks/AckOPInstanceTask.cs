/*
 * Do yields the instance DB of the disable-safety-mode support block for the plain tree's runtime
 * group, or yields nothing. It first has the injected support-part task clean up instance DBs for
 * the group. The support block is used only when safety mode can be disabled and the CPU's program
 * settings lack the TargetSecurityConfiguration feature. In that case the support block is fetched
 * and the task gets or creates its instance DB. Because Do is an iterator, none of this runs until
 * the result is enumerated, and it runs again on every enumeration.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
	internal class AckOPInstanceTask : IPlainLibrarySourceBlockFrameTask
	{
		/// <summary>
		/// Strategy that owns the support block and its instance DB; the shown implementations
		/// handle either F_ACK_OP or F_CTRL_SM.
		/// </summary>
		private readonly IDisableSafetyModeSupportPartTask m_DisableSafetyModeSupportPartTask;
		private IPlainTree PlainTree { get; }
		
		public AckOPInstanceTask(IPlainTree plainTree, IDisableSafetyModeSupportPartTask disableSafetyModeSupportPartTask)
		{
			this.PlainTree = plainTree;
			this.m_DisableSafetyModeSupportPartTask = disableSafetyModeSupportPartTask;
		}
		
		public IEnumerable<IFPlainBlock> Do()
		{
			// Cleanup runs first, whether or not a support block is needed. In the shown
			// implementations it deletes the other variant's instance DB, and it also deletes this
			// variant's own instance DB when safety mode cannot be disabled.
			this.m_DisableSafetyModeSupportPartTask.CleanUpIdb(this.Runtimegroup);
			// Reset on every run so that a block found by an earlier enumeration is never yielded
			// again.
			this.m_SupportBlockIdb = null;
			if (this.DisableSafetyModeSupportBlockNeeded)
			{
				Interface.FOM.IFBlock fblock;
				// When no support block can be obtained, no instance DB is created.
				if (this.m_DisableSafetyModeSupportPartTask.TryGetSupportBlock(out fblock))
				{
					this.m_SupportBlockIdb = this.m_DisableSafetyModeSupportPartTask.GetOrCreateSupportBlockIdb(this.Runtimegroup, fblock).GetFBlockExtension<IFPlainBlock>();
				}
			}
			// The field is only set in this method. If the block is not needed, or no support
			// block is found, nothing is yielded.
			if (this.m_SupportBlockIdb != null)
			{
				yield return this.m_SupportBlockIdb;
			}
			yield break;
		}
		
		private bool DisableSafetyModeSupportBlockNeeded
		{
			get
			{
				Interface.FOM.IFRuntimegroup runtimegroup = this.Runtimegroup;
				// Both conditions must hold: a CPU that supports TargetSecurityConfiguration never
				// gets the support block, even if safety mode can be disabled.
				return this.m_DisableSafetyModeSupportPartTask.SafetyModeCanBeDisabled && !runtimegroup.FCpu.FProgramSettings.FeatureIsSupported(Interface.FOM.SafetyFeature.TargetSecurityConfiguration);
			}
		}
		
		private Interface.FOM.IFRuntimegroup Runtimegroup
		{
			get
			{
				return this.PlainTree.Runtimegroup;
			}
		}
		
		private IFPlainBlock m_SupportBlockIdb;
	}
}
