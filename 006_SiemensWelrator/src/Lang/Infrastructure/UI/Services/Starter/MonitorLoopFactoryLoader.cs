/*
 * Supplies a monitor loop factory for a working context. It first loads a factory by name through
 * the DLC manager and, when none is returned, falls back to a shared factory whose services report
 * that monitoring is neither supported nor enabled and ignore every change.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.MonitorLoop.Impl;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter;

namespace Siemens.Welrator.Lang.Infrastructure.UI.Services.Starter
{
	public class MonitorLoopFactoryLoader : IMonitorLoopFactoryLoader
	{
		private static readonly IMonitorLoopFactory s_NoMonitoringLoopFactory = new NoMonitoringLoopFactory();
		public IMonitorLoopFactory CreateFactory(IWorkingContext workingContext)
		{
			// A null result passes through the cast and selects the fallback; a loaded object of
			// another type would make the cast throw.
			IMonitorLoopFactory monitorLoopFactory = (IMonitorLoopFactory)workingContext.DlcManager.Load("Siemens.Simatic.Lang.Code.MonitorLoopFactory", false);
			return monitorLoopFactory ?? s_NoMonitoringLoopFactory;
		}

		private class NoMonitoringLoopFactory : IMonitorLoopFactory
		{
			IMonitorLoopService IMonitorLoopFactory.Create(ICoreObject codeblock)
			{
				// A new do-nothing service is created for each code block.
				return new NoMonitoringLoopService(codeblock);
			}

			private class NoMonitoringLoopService : IMonitorLoopService
			{
				private readonly ICoreObject m_Codeblock;

				public NoMonitoringLoopService(ICoreObject codeblock)
				{
					m_Codeblock = codeblock;
				}

				bool IMonitorLoopService.IsDisablingSupported => false;

				bool IMonitorLoopService.IsLoopMonitoringEnabled
				{
					get => false;
					// Setters and event accessors discard their input, so the flags stay false and
					// no handler is ever called.
					set {}
				}

				bool IMonitorLoopService.ShouldFeedbackMessageShown
				{
					get => false;
					set {}
				}

				event EventHandler IMonitorLoopService.LoopMonitoringEnabledChanged 
				{
					add { }
					remove { }
				}
			}
		}
	}
}
