/*
 * Extension helpers that decide whether a part needs ENO debug output and update a fragment's
 * DebugRlo. The two-argument SetStatusAndRlo uses ShouldGenerateEno on the ENO pin to choose its
 * branch. It then reads a fresh RLO, ANDs the current RLO with a calculated one, or re-attaches
 * the existing RLO to the part.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
	internal static class PartExtensions
	{
		public static bool ShouldGenerateEno(this IFLDPart part, PinNames pinName)
		{
			part.AccessHelper.TryGetWire(pinName, out var wire);
			bool indexForcesEno = !part.DisableENO && part.HasVariableIndexOperand();
			// For example, with ENO enabled and an ENO wire of one connection, this returns false,
			// but with a variable-index operand it returns true. A missing wire counts like one
			// with too few connections, and DisableENO always gives false.
			if (part.DisableENO || (wire == null || wire.AccessHelper.ConnectionCount < 2) && !indexForcesEno)
			{
				return false;
			}
			return true;
		}

		public static void SetStatusAndRlo(this IFLDPart part, IDebugOperand calculatedRlo, IFLDPlusFragment frag, bool generateEno)
		{
			// A supplied calculated RLO takes precedence over generateEno. With neither and ENO
			// enabled, DebugRlo stays unchanged.
			if (calculatedRlo == null && generateEno)
			{
				frag.DebugRlo = frag.DebugInfo.ReadRlo().Attach(part);
			}
			else if (calculatedRlo != null)
			{
				frag.DebugRlo = frag.PartStatusCalculator.And(frag.DebugRlo, calculatedRlo).Attach(part);
			}
			else if (part.DisableENO)
			{
				// The result of Attach is discarded, so DebugRlo keeps its reference.
				frag.DebugRlo.Attach(part);
			}
		}

		public static void SetStatusAndRlo(this IFLDPart part, IDebugOperand calculatedRlo, IFLDPlusFragment frag)
		{
			bool generateEno = part.ShouldGenerateEno(PinNames.ENO);
			part.SetStatusAndRlo(calculatedRlo, frag, generateEno);
		}

		public static bool ShouldRloBeCalculated(this IFLDPart part)
		{
			bool disableENO = part.DisableENO;
			bool hasEnoConnection = part.AccessHelper.HasEnoConnection();
			// True only when ENO is enabled and the part has no ENO connection.
			return !disableENO && !hasEnoConnection;
		}
	}
}
