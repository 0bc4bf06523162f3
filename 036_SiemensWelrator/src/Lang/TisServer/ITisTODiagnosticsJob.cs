using System;

namespace Siemens.Welrator.Lang.TisServer
{
	/// <summary>
	/// Abstract an Onlineservice job for the Ablaufdiagnose
	/// </summary>
	public interface ITisTODiagnosticsJob : IDisposable, Siemens.Welrator.PlcLanguages.TisServer.ITisPlusJob
	{
		/// <summary>
		/// Get or set the ClientData
		/// </summary>
		ReadOnlyMemory<byte> ClientData { get; set; }

		/// <summary>
		/// waitTime defaults to 300.
		/// </summary>
		ITisTODiagnosticsReader CreateReader(bool isTracingDone, bool startAtCurrent, int waitTime = 300);
		
		Siemens.Welrator.PlcLanguages.TisServer.TisResult AssociateWith(
			Siemens.Welrator.PlcLanguages.TisServer.ITisJob tisTraceJob);
		/// <summary>
		/// Builds the job again from an existing job ID.
		/// </summary>
		Siemens.Welrator.PlcLanguages.TisServer.TisResult Recreate(uint jobID);

		/// <summary>Installs the job in the device, after it was associated with the trace job it reads.</summary>
		Siemens.Welrator.PlcLanguages.TisServer.TisResult Install();
	}
}
