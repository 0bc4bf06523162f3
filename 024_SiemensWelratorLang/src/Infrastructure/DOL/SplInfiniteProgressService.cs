/*
 * Begins an infinite progress on the injected progress service with the given caption and cancel
 * setting. It then passes that progress to the injected factory delegate to build the consumer
 * returned to the caller. Each call starts a new progress.
 */
using System;
using Siemens.Automation.CommonServices.ProgressService;
using Siemens.Welrator.Lang.Platform.DOLInternal;

namespace Siemens.Welrator.Lang.Infrastructure.DOL
{
	internal class SplInfiniteProgressService : ISplInfiniteProgressService
	{
		private CreateSplInfiniteProgressConsumer m_InfiniteProgressConsumer;
		private readonly IProgressService m_ProgressService;

		public SplInfiniteProgressService(IProgressService progressService, CreateSplInfiniteProgressConsumer progressConsumer)
		{
			m_ProgressService = progressService ?? throw new ArgumentNullException(nameof(progressService));
			m_InfiniteProgressConsumer = progressConsumer ?? throw new ArgumentNullException(nameof(progressConsumer));
		}

		public ISplInfiniteProgressConsumer CreateNewInfiniteProgressConsumer(string caption, bool cancelable = true)
		{
			return m_InfiniteProgressConsumer(NewInfiniteProgress(caption, cancelable));
		}

		private IProgress NewInfiniteProgress(string caption, bool cancelable = true)
		{
			// No step count is set for an infinite progress. Both texts start empty and are filled
			// in later by the consumer's updates.
			BeginProgressParameters beginProgressParameters = new BeginProgressParameters
			{
				ProgressType = ProgressType.Infinite,
				Cancelable = cancelable,
				Caption = caption,
				Text = string.Empty,
				DetailedText = string.Empty
			};
			return m_ProgressService.BeginProgress(beginProgressParameters);
		}
	}
}
