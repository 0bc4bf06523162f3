using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Why a value is validated; a validation may serve several at once.
	/// </summary>
	[Flags]
	public enum ValidationScenario
	{
		None = 0,
		Default = 1,
		UserInput = 2,
		Paste = 4,
		Export = 8,
		Transfer = 16,
		OnOK = 32,
		Raw = 64,
		ReasonRequested = 128,
		IsChanged = 256,
		MustBeValid = 512,
		TagEditor = 1024,
		ToOnlineDevice = 2048,
		IntellisenseValidation = 4096,
		SymbolicAccessGeneration = 8192,
		ForCompileDownloadAndSimulate = 16384,
		ValidateAndRepair = 32768,
		ExceptionInQuietMode = 65536,
		DataAndObjectModelConsistency = 131072
	}
}
