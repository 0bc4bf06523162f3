/*
 * Starts a finite, cancelable progress on the injected progress service. It hands that progress
 * and its step count to the injected factory delegate, which builds the consumer that the caller
 * then drives and disposes.
 */
using System;
using Siemens.Automation.CommonServices.ProgressService;
using Siemens.Welrator.Lang.Platform.DOLInternal;

namespace Siemens.Welrator.Lang.Infrastructure.DOL
{
    internal class SplFiniteProgressService : ISplFiniteProgressService
    {
        private CreateSplFiniteProgressConsumer m_FiniteProgressConsumer;
        private readonly IProgressService m_ProgressService;
        
        public SplFiniteProgressService(IProgressService progressService, CreateSplFiniteProgressConsumer progressConsumer)
        {
	        m_ProgressService = progressService ?? throw new ArgumentNullException(nameof(progressService));
	        m_FiniteProgressConsumer = progressConsumer ?? throw new ArgumentNullException(nameof(progressConsumer));
        }
        
        public ISplFiniteProgressConsumer CreateNewFiniteProgressConsumer(int steps, string caption)
        {
	        // Raises zero or negative counts to 1, so a request for 0 steps still yields a
	        // one-step bar. The same raised value goes to both the progress and the consumer.
	        steps = Math.Max(steps, 1);
            return m_FiniteProgressConsumer(NewFiniteProgress(steps, caption, true), steps);
        }
        
	    private IProgress NewFiniteProgress(int steps, string caption, bool cancelable = true)
	    {
            // Both texts start empty, and the consumer fills them in through its own updates.
            BeginProgressParameters beginProgressParameters= new BeginProgressParameters
            {
                ProgressType = ProgressType.Finite,
				Steps = steps,
				Cancelable = cancelable,
	            Caption = caption,
				Text = String.Empty,
				DetailedText = String.Empty
			};
		    return m_ProgressService.BeginProgress(beginProgressParameters);
	    }
    }
}
