using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService.Logging
{
	/// <summary>
	/// Interface for telemetry logging
	/// </summary>
	public interface ITOLogging
	{
		/// <summary>
		/// Trace log for TO creation
		/// </summary>
		/// <param name="TOObjectId">TO ID</param>
		/// <param name="TOTypeName">Name of the TO</param>
		/// <param name="TOVersion">TO version</param>
		/// <param name="PLCObjectId">PLC ID</param>
		/// <param name="ProjectId">Project ID</param>
		/// <param name="CreatedContext">Object context</param>
		void OnCreateTO(string TOObjectId, string TOTypeName, string TOVersion, string PLCObjectId, string ProjectId, string CreatedContext);

		/// <summary>
		/// Trace log for TO creation
		/// </summary>
		/// <param name="TOObject">TO object</param>
		/// <param name="TOTypeName">Name of the TO</param>
		/// <param name="TOVersion">TO version</param>
		/// <param name="CreatedContext">Object context</param>
		void OnCreateTO(ICoreObject TOObject, string TOTypeName, string TOVersion, string CreatedContext);
	}
}
