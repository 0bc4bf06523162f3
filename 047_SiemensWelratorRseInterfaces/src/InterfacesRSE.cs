/*
 * Declares the contract that turns a station into STL code text, and two delegate types that build
 * an object from a list of interface types.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Gui;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

namespace Siemens.Welrator.Rse.Interfaces
{
	public interface IAwlCodeGenerationAdapter : IDisposable
	{
		/// <summary>
		/// GenerateStlCode takes no station, so the station reaches the generator only through this
		/// call.
		/// </summary>
		void InitStlCodeGeneration(IStation station,
			ISettingsService settingsService);

		string GenerateStlCode(IRseSettingsProxy rseSettingsProxy, string rseFileVersion, List<int> usedGlobalDBNumbers);
		void OuputConfiguredComponents(string traceFileName);
		/// <summary>
		/// Returns a plain int; its meaning is not defined by this interface.
		/// </summary>
		int GetErrorCode();
	}

	#region Definition of delegates
	public delegate object CreateInstanceMethod(System.Collections.Generic.List<System.Type> interfaces);

	/// <summary>
	/// Differs from CreateInstanceMethod only by the working context; both return object, so the
	/// caller must cast the result.
	/// </summary>
	public delegate object LoadDlcMethod(System.Collections.Generic.List<System.Type> interfaces,
		IWorkingContext workingContext);
	#endregion

}
