/*
 * Recomputes the debug status of one FLD network. It first clears the determined flags and debug
 * values of every part, wire and reference, then repeats a pass until nothing changes. Each pass
 * publishes the network's PLC age to the dispatcher, marks references whose status is valid as
 * determined, and lets the dispatcher recalculate each part. After the loop settles, undetermined
 * parts and non-constant references get a calculated value of 0 with age -1. Values with a
 * positive age may then also be invalidated, depending on a global switch.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.FLD
{
	internal class DebugStatusRecalculatorFLDFrameV12_0 : IDebugStatusRecalculatorFrameFLD
	{
		/// <summary>
		/// Performs the part-level recalculation and receives the network age on each pass; the
		/// constructor ensures it is not null.
		/// </summary>
		private DebugStatusRecalculatorDispatcherFLDV12_0 m_Dispatcher;

		public DebugStatusRecalculatorFLDFrameV12_0(DebugStatusRecalculatorDispatcherFLDV12_0 dispatcher)
		{
			if (dispatcher == null)
			{
				throw new ArgumentNullException("dispatcher");
			}
			m_Dispatcher = dispatcher;
		}

		internal DebugStatusRecalculatorDispatcherFLDV12_0 Dispatcher
		{
			get
			{
				return m_Dispatcher;
			}
		}

		/// <summary>
		/// Public entry point. The cast throws InvalidCastException for any other network type,
		/// while a null network passes through the cast and makes the call do nothing.
		/// </summary>
		public void RecalculateNet(DebugStatusRecalculatorFacade.IRecalculationNetwork recalculationNetwork)
		{
			DebugInformationNetV12_0 debugNet = (DebugInformationNetV12_0)recalculationNetwork;
			RecalculateNet(debugNet);
		}

		private void RecalculateNet(DebugInformationNetV12_0 recalculationNetwork)
		{
			if (recalculationNetwork != null && Dispatcher != null)
			{
				// Reset phase, so that the loop below starts with no element considered determined
				// and no values left from an earlier calculation.
				foreach (DebugInformationPartV12_0 part in recalculationNetwork.DebugInformationParts.Values)
				{
					part.DebugStatusDetermined = false;
					if (part.DebugValueStatus != null)
					{
						part.DebugValueStatus.Reset();
					}
					if (part.DebugValueList != null)
					{
						foreach (var dbgVal in part.DebugValueList.Values)
						{
							dbgVal.Reset();
						}
					}
					if (part.DebugRequestsValuesEditor != null)
					{
						foreach (var dbgVal in part.DebugRequestsValuesEditor.Values)
						{
							dbgVal.Reset();
						}
					}
				}
				foreach (DebugInformationWireV12_0 innerWire in recalculationNetwork.DebugInformationWires.Values)
				{
					innerWire.DebugStatusDetermined = false;
					if (innerWire.DebugValueStatus != null)
					{
						innerWire.DebugValueStatus.Reset();
					}
					if (innerWire.DebugValueList != null)
					{
						foreach (var dbgVal in innerWire.DebugValueList.Values)
						{
							if (dbgVal != null)
							{
								dbgVal.Reset();
							}
						}
					}
					if (innerWire.DebugRequestsValuesEditor != null)
					{
						foreach (var dbgVal in innerWire.DebugRequestsValuesEditor.Values)
						{
							if (dbgVal != null)
							{
								dbgVal.Reset();
							}
						}
					}
				}
				foreach (DebugInformationReferenceV12_0 inReference in recalculationNetwork.DebugInformationReferences.Values)
				{
					inReference.DebugStatusDetermined = false;
					if (inReference.DebugValueStatus != null)
					{
						inReference.DebugValueStatus.Reset();
					}
					if (inReference.DebugValueList != null)
					{
						foreach (var dbgVal in inReference.DebugValueList.Values)
						{
							if (dbgVal != null)
							{
								dbgVal.Reset();
							}
						}
					}
					if (inReference.DebugRequestsValuesEditor != null)
					{
						foreach (var dbgVal in inReference.DebugRequestsValuesEditor.Values)
						{
							if (dbgVal != null)
							{
								dbgVal.Reset();
							}
						}
					}
				}
				// The age is looked up only while it is still null, so once it is found it stays
				// fixed for all later passes. Seeding changes with 1 makes the loop body run at
				// least once.
				int? networkAge = null;
				int changes = 1;
				// For example, pass 1 marks two references (changes 2) and the dispatcher reports
				// 1, so changes is 3 and the loop runs again. Pass 2 skips those references and
				// the dispatcher reports 0, so the loop ends. The loop ends only when
				// RecalculatePart returns 0 for every part in the same pass.
				while (changes > 0)
				{
					changes = 0;
					UpdateNetworkAge(recalculationNetwork, ref networkAge);
					// -1 is published when no valid PLC-sourced age exists anywhere in the net.
					Dispatcher.NetworkAge = networkAge ?? -1;
					foreach (DebugInformationReferenceV12_0 innerReference in recalculationNetwork.DebugInformationReferences.Values)
					{
						// A reference is only ever switched from undetermined to determined here,
						// never back, so each reference adds at most one change over the whole
						// loop.
						if (innerReference.DebugValueStatus != null && !innerReference.DebugStatusDetermined)
						{
							bool? tempDebugStatus = null;
							if (innerReference.DebugValueStatus.StatusValid)
							{
								tempDebugStatus = true;
							}
							// tempDebugStatus is either null or true, and the outer check
							// guarantees the flag is false, so this is taken exactly when the
							// status is valid.
							if (tempDebugStatus.HasValue && tempDebugStatus.Value != innerReference.DebugStatusDetermined)
							{
								changes++;
								innerReference.DebugStatusDetermined = tempDebugStatus.Value;
							}
						}
					}
					foreach (DebugInformationPartV12_0 innerPart in recalculationNetwork.DebugInformationParts.Values)
					{
						// The returned count of changes for the part decides whether another pass
						// is needed.
						changes += Dispatcher.RecalculatePart(innerPart);
					}
				}
				// Parts that never became determined get value 0 and age -1 rather than keeping
				// their reset state.
				foreach (DebugInformationPartV12_0 prt in recalculationNetwork.DebugInformationParts.Values)
				{
					if ((prt.DebugStatusDetermined == false) && (prt.DebugValueStatus != null))
					{
						prt.DebugValueStatus.SetCalcValue(0L, -1, Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.DebugValueJobFlags.None);
					}
				}
				// Same treatment for references, except that references whose ident is an
				// IConstant keep their status.
				foreach (DebugInformationReferenceV12_0 ref_idx in recalculationNetwork.DebugInformationReferences.Values)
				{
					if ((ref_idx.DebugValueStatus != null) && (ref_idx.DebugStatusDetermined == false) && !(ref_idx.Ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant))
					{
						ref_idx.DebugValueStatus.SetCalcValue(0L, -1, Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.DebugValueJobFlags.None);
					}
				}
				if (DebugInformationCommonHelper.InvalidateOldDebugValues)
				{
					DoInvalidateOldDebugValues(recalculationNetwork);
				}
			}
		}

		/// <summary>
		/// Searches references first, then parts, then wires. Within each element it checks the
		/// status value before the value list, and the first valid PLC-sourced age it finds wins.
		/// If the age is already known, nothing is changed, and null collections are skipped.
		/// </summary>
		private void UpdateNetworkAge(DebugInformationNetV12_0 recalculationNetwork, ref int? networkAge)
		{
			if (recalculationNetwork != null && !networkAge.HasValue)
			{
				if (!networkAge.HasValue)
				{
					if (recalculationNetwork.DebugInformationReferences != null)
					{
						foreach (var dbgRef in recalculationNetwork.DebugInformationReferences.Values)
						{
							// When nothing is found this writes null again, which keeps the search
							// going.
							networkAge = GetPlcAgeFromDebugValue(dbgRef.DebugValueStatus);
							if (networkAge.HasValue)
							{
								break;
							}
							if (dbgRef.DebugValueList != null && dbgRef.DebugValueList.Count > 0)
							{
								foreach (var debugValue in dbgRef.DebugValueList.Values)
								{
									networkAge = GetPlcAgeFromDebugValue(debugValue);
									if (networkAge.HasValue)
									{
										break;
									}
								}
								if (networkAge.HasValue)
								{
									break;
								}
							}
						}
					}
				}
				if (!networkAge.HasValue)
				{
					if (recalculationNetwork.DebugInformationParts != null)
					{
						foreach (var dbgPart in recalculationNetwork.DebugInformationParts.Values)
						{
							networkAge = GetPlcAgeFromDebugValue(dbgPart.DebugValueStatus);
							if (networkAge.HasValue)
							{
								break;
							}
							if (dbgPart.DebugValueList != null && dbgPart.DebugValueList.Count > 0)
							{
								foreach (var debugValue in dbgPart.DebugValueList.Values)
								{
									networkAge = GetPlcAgeFromDebugValue(debugValue);
									if (networkAge.HasValue)
									{
										break;
									}
								}
								if (networkAge.HasValue)
								{
									break;
								}
							}
						}
					}
				}
				if (!networkAge.HasValue)
				{
					if (recalculationNetwork.DebugInformationWires != null)
					{
						foreach (var dbgWire in recalculationNetwork.DebugInformationWires.Values)
						{
							networkAge = GetPlcAgeFromDebugValue(dbgWire.DebugValueStatus);
							if (networkAge.HasValue)
							{
								// Wires are searched last, so returning here has the same effect
								// as breaking out.
								return;
							}
							if (dbgWire.DebugValueList != null && dbgWire.DebugValueList.Count > 0)
							{
								foreach (var debugValue in dbgWire.DebugValueList.Values)
								{
									networkAge = GetPlcAgeFromDebugValue(debugValue);
									if (networkAge.HasValue)
									{
										break;
									}
								}
								if (networkAge.HasValue)
								{
									return;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Yields Age only when the value exists, its status is valid and its age comes from the
		/// PLC; otherwise it returns null.
		/// </summary>
		private static int? GetPlcAgeFromDebugValue(IDebugValueRecalculateableV12_0 debugValue)
		{
			int? res = null;
			if ((debugValue != null) &&
				(debugValue.StatusValid == true) &&
				(debugValue.AgeSource == DebugValueFldDataSourceV12_0.PLC))
			{
				res = debugValue.Age;
			}
			return res;
		}

		/// <summary>
		/// Overwrites the status and editor request values of every part, wire and reference that
		/// have an Age above 0 with 0 and age -1. For example, Age 3 is replaced, while Age 0 or -1
		/// is kept. Entries in DebugValueList are not touched here.
		/// </summary>
		private void DoInvalidateOldDebugValues(DebugInformationNetV12_0 recalculationNetwork)
		{
			foreach (DebugInformationPartV12_0 prt in recalculationNetwork.DebugInformationParts.Values)
			{
				if (prt.DebugValueStatus != null)
				{
					if (prt.DebugValueStatus.Age > 0)
					{
						prt.DebugValueStatus.SetCalcValue(0L, -1, Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.DebugValueJobFlags.None);
					}
				}
				if (prt.DebugRequestsValuesEditor != null)
				{
					foreach (var dbgVal in prt.DebugRequestsValuesEditor.Values)
					{
						if (dbgVal != null && dbgVal.Age > 0)
						{
							dbgVal.SetCalcValue(0L, -1, Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.DebugValueJobFlags.None);
						}
					}
				}
			}
			foreach (DebugInformationWireV12_0 innerWire in recalculationNetwork.DebugInformationWires.Values)
			{
				if (innerWire.DebugValueStatus != null)
				{
					if (innerWire.DebugValueStatus.Age > 0)
					{
						innerWire.DebugValueStatus.SetCalcValue(0L, -1, Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.DebugValueJobFlags.None);
					}
				}
				if (innerWire.DebugRequestsValuesEditor != null)
				{
					foreach (var dbgVal in innerWire.DebugRequestsValuesEditor.Values)
					{
						if (dbgVal != null && dbgVal.Age > 0)
						{
							dbgVal.SetCalcValue(0L, -1, Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.DebugValueJobFlags.None);
						}
					}
				}
			}
			foreach (DebugInformationReferenceV12_0 innerReference in recalculationNetwork.DebugInformationReferences.Values)
			{
				if (innerReference.DebugValueStatus != null)
				{
					if (innerReference.DebugValueStatus.Age > 0)
					{
						innerReference.DebugValueStatus.SetCalcValue(0L, -1, Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.DebugValueJobFlags.None);
					}
				}
				if (innerReference.DebugRequestsValuesEditor != null)
				{
					foreach (var dbgVal in innerReference.DebugRequestsValuesEditor.Values)
					{
						if (dbgVal != null && dbgVal.Age > 0)
						{
							dbgVal.SetCalcValue(0L, -1, Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.DebugValueJobFlags.None);
						}
					}
				}
			}
		}
	}
}
