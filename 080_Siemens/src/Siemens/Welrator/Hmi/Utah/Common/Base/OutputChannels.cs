/*
 * Each named channel owns a single bit, so channels combine with bitwise OR and are tested with
 * AND. The enum is backed by a long because the bits run past 32.
 */
using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Where a message of the error service goes; channels combine.
	/// </summary>
	[Flags]
	public enum OutputChannels : long
	{
		None = 0,
		/// <summary>
		/// The 1L literal keeps every shift 64-bit. With an int 1, shifts of 32 and above would
		/// take the count modulo 32 and reuse low bits.
		/// </summary>
		ApiMessage = 1L << 0,
		AutomationInterface = 1L << 1,
		CHANNEL_MESSAGE_WINDOW = 1L << 2,
		Console = 1L << 3,
		Debug = 1L << 4,
		DebugOutput = 1L << 5,
		Debugger = 1L << 6,
		Debugging = 1L << 7,
		Details = 1L << 8,
		Development = 1L << 9,
		ERR = 1L << 10,
		EngineeringSystem = 1L << 11,
		Error = 1L << 12,
		ErrorList = 1L << 13,
		ErrorWindow = 1L << 14,
		Events = 1L << 15,
		File = 1L << 16,
		Framework = 1L << 17,
		Global = 1L << 18,
		HmiDiagnosisMessageBox = 1L << 19,
		Info = 1L << 20,
		InformationArea = 1L << 21,
		IsNortaVelSpecific = 1L << 22,
		Log = 1L << 23,
		LogFile = 1L << 24,
		LogOnly = 1L << 25,
		Logbook = 1L << 26,
		LogbookAndMessageBox = 1L << 27,
		Output = 1L << 28,
		OutputWindow = 1L << 29,
		OutputWithNavigation = 1L << 30,
		ProjectView = 1L << 31,
		ResponseReport = 1L << 32,
		Standard = 1L << 33,
		Status = 1L << 34,
		StatusBar = 1L << 35,
		StatusBarAndFile = 1L << 36,
		Syslog = 1L << 37,
		SystemDiagnosis = 1L << 38,
		Trace = 1L << 39,
		TraceChannel = 1L << 40,
		TraceSystem = 1L << 41,
		Transfer = 1L << 42,
		UI = 1L << 43,
		User = 1L << 44,
		UserDefined1 = 1L << 45,
		UserInterface = 1L << 46,
		Utah = 1L << 47,
		VisibleLogMessage = 1L << 48,
		Warning = 1L << 49,
		WelratorShell = 1L << 50,
		/// <summary>The output and the log.</summary>
		Both = Output | Log,
		/// <summary>
		/// In two's complement, -1 sets all 64 bits, including the 13 above WelratorShell, so All
		/// contains every channel; AllChannels and Everything are the same value.
		/// </summary>
		All = -1,
		AllChannels = All,
		Everything = All
	}
}
