/*
 * Disposable job that AssociateWith ties to a diagnostics job and a concurrent queue of profiling
 * buffers, with the outcome reported as a TisResult. JobId exposes its numeric id.
 */
using Siemens.Automation.OnlineAccess.OnlineInterface;
using System.Collections.Concurrent;
using System;

namespace Siemens.Welrator.Lang.TisServer
{
	/// <summary>
	/// Abstract an Onlineservice job for reading Ablaufdiagnose
	/// </summary>
	public interface ITisReadTODiagnosticsJob : System.IDisposable, Siemens.Welrator.PlcLanguages.TisServer.ITisJob
	{
		bool StartAtCurrent { get; set; }
		ulong JobId { get; }
		Siemens.Welrator.PlcLanguages.TisServer.TisResult AssociateWith(
			ITisTODiagnosticsJob todiagnosticsJob,
			IProducerConsumerCollection<ITisProfilingResultBuffer> bufferQueue);
	}
}
