/*
 * Value type that carries five values: a compile unit id, a parameter uid, a debug value, a
 * monitoring RId2 and a monitoring key. They are set once in the constructor and have private
 * setters.
 */
using System;

using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// default(CallParameterExpandDiActionParams) leaves both ids at 0 and DebugValue,
	/// MonitoringRid and MonitoringKey at their default values.
	/// </summary>
	public struct CallParameterExpandDiActionParams
	{
		/// <summary>
		/// The ": this()" call zero-initializes the struct first, so every auto-property is
		/// assigned before the body overwrites each one.
		/// </summary>
		public CallParameterExpandDiActionParams( int compileUnitId, int parameterUid, Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue debugValue, RId2 monitoringRid, String monitoringKey) : this()
		{
			this.CompileUnitId = compileUnitId;  
			this.ParameterUid = parameterUid;  
			this.DebugValue = debugValue;
			this.MonitoringRid = monitoringRid;
			this.MonitoringKey = monitoringKey;

		}
		public int CompileUnitId { get; private set; }

		public int ParameterUid { get; private set; }

		public Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue DebugValue { get; private set; }

		public RId2 MonitoringRid { get; private set; }

		public string MonitoringKey { get; private set; }
	}
}
