/*
 * Regenerates module links for a Plus F-CPU after conversion. DoUpdateDriverLinks returns early
 * when the F-program lacks a valid overall signature; otherwise it builds a cover regenerator from
 * the CPU, all its F-blocks and its F-modules, and a false result from Regenerate logs a warning
 * instead of stopping the conversion.
 */
using System;
using Siemens.Welrator.Safety.Common.OfflineDataBasedUploadRegeneration.Factory;
using Siemens.Welrator.Safety.Convert.Services;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert
{
	internal class UpdateDriverLinks : BaseConvertTask<MainConvertContext>
	{
		private readonly ICoverRegeneratorFactory m_CoverRegeneratorFactory;

		public UpdateDriverLinks(ICoverRegeneratorFactory coverRegeneratorFactory)
		{
			if (coverRegeneratorFactory == null)
				throw new ArgumentNullException("coverRegeneratorFactory");

			m_CoverRegeneratorFactory = coverRegeneratorFactory;
		}

		public override void Run()
		{
			if (Context.IsFCpu && Context.FCpu.TypeInformation.IsPlus)
			{
				DoUpdateDriverLinks(Context.FCpu);
			}
		}

		private void DoUpdateDriverLinks(IFCpu fCpu)
		{
      if (!fCpu.FailsafeProgram.HasValidOverallSignature)
        return;

			var regenerator = m_CoverRegeneratorFactory.CreateCoverRegenerator(fCpu, fCpu.FailsafeProgram.GetAllFBlocks(), fCpu.FModules);
			if (!regenerator.Regenerate())
			{
				Context.Log.LogMessage(MessageSeverity.Warning, "Warn_ModuleLinksNotUpdated");
			}
		}
	}
}
