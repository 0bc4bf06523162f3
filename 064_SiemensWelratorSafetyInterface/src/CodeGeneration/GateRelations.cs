/*
 * Holds constant gate counts and lookup tables that link gate types to macro lookup ids. The
 * gate-to-selector map is built by reflection: a GateType whose name equals a MacroLookupIds name,
 * ignoring case, maps to that id, and gates without a match are left out. The reverse map is
 * derived from that table, while two FGateType values get a fixed table of their own.
 */
using Siemens.Welrator.BlockElementStructures;
using Siemens.Welrator.BlockLogic;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Interface.CodeGeneration
{
	public static class GateRelations
	{
		public const int GenericInputCount = 2;
		public const int GenericOutputCount = 1;
		private static Dictionary<GateType, MacroLookupIds> GetGateSelectorMap()
		{
			// create a look-up table for GateType => Selector means which does not reference all lookup Ids only those really existing in the GateType
			IEnumerable<MacroLookupIds> macroValues = Enum.GetValues(typeof(MacroLookupIds)).Cast<MacroLookupIds>();
			// This runs inside a static initializer, so an ArgumentException here (two lookup
			// names differing only in case, or a repeated enum value) surfaces as
			// TypeInitializationException on first use of the class.
			Dictionary<string, MacroLookupIds> lookupIdNameDict = macroValues.ToDictionary(z => z.ToString(), g => g, StringComparer.OrdinalIgnoreCase);
			return Enum.GetValues(typeof(GateType)).Cast<GateType>().Where(g => lookupIdNameDict.ContainsKey(g.ToString())).ToDictionary(gate => gate, gate => lookupIdNameDict[gate.ToString()]);
		}

		public static readonly HashSet<GateType> GenericsGates = new HashSet<GateType>
		{
			GateType.AND,
			GateType.OR,
			GateType.MOVE,
			GateType.XOR
		};
		
		public static readonly Dictionary<GateType, MacroLookupIds> GateSelectorMap = GetGateSelectorMap();

		/// <summary>
		/// Must stay declared after GateSelectorMap, because static fields initialize in text order
		/// and this would otherwise read null; two gates sharing one id would make this
		/// ToDictionary throw.
		/// </summary>
		public static readonly Dictionary<MacroLookupIds, GateType> SelectorGateMap = GateSelectorMap.ToDictionary(t => t.Value, x => x.Key);

		public static readonly Dictionary<FGateType, MacroLookupIds> FGateSelectorMap = new Dictionary<FGateType, MacroLookupIds>()
		{
			{ FGateType.Label, MacroLookupIds.Label },
			{ FGateType.ClusterPropagation, MacroLookupIds.CLUSTERPROPAGATION }
		};
	}

	[Serializable]
	internal class NoMacroFoundException : FailsafeException
	{
		public NoMacroFoundException(string message) : base(message)
		{
		}
	}
}
