/*
 * Works out the RLO definition state of an FLD part once it has run, given the state that reaches
 * it. GetState first turns an AND, OR or XOR gate with a negated TRRew output into the extendable
 * NOT case by way of IsOutputNegated. A NOT only flips Defined0 and Defined1. Any other gate is
 * looked up in the read-only table, and the incoming state is kept for gates that are not in it.
 * No state is kept between calls.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.RLO
{
	using System.Collections.Generic;
	using FLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
	using GateInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
	using PinDirection = Siemens.Welrator.Lang.FLDiagram.PinDirection;
	using PinNames = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;
	
	
	/// <summary>
	/// Maps the GateType to RLODefinitionState
	/// </summary>
	internal static class FldRLOInstructionTable
	{
		/// <summary>
		/// Every listed gate gives Ambiguous, except set and reset coils, which give Defined1.
		/// GetState never reads the ExtendableNOT entry, because NOT is handled before the lookup.
		/// </summary>
		private static readonly Dictionary<GateInterface.GateTypeInternal, RLODefinitionState> s_RLODefinitionSet = new Dictionary<GateInterface.GateTypeInternal, RLODefinitionState>()
		{
			[GateInterface.GateTypeInternal.GateTypeAND] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeOR] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeXOR] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeExtendableNOT] = RLODefinitionState.Ambiguous,

			[GateInterface.GateTypeInternal.GateTypeBoundAND] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeNAND] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeBoundOR] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeBoundNOR] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeNOR] = RLODefinitionState.Ambiguous,

			[GateInterface.GateTypeInternal.GateTypeXOR2] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeNXOR2] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeNXOR] = RLODefinitionState.Ambiguous,

			[GateInterface.GateTypeInternal.GateTypeContactNO] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeContactNC] = RLODefinitionState.Ambiguous,

			[GateInterface.GateTypeInternal.GateTypeContactPEdge] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeContactNEdge] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeContactEdgeExt] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeContactEdgeSel] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeContactEdgeSelNeg] = RLODefinitionState.Ambiguous,

			[GateInterface.GateTypeInternal.GateTypeCoilPos] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeCoilNeg] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeOpen] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeClose] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeCoilPEdge] = RLODefinitionState.Ambiguous,
			[GateInterface.GateTypeInternal.GateTypeCoilNEdge] = RLODefinitionState.Ambiguous,

			[GateInterface.GateTypeInternal.GateTypeCoilSet] = RLODefinitionState.Defined1,
			[GateInterface.GateTypeInternal.GateTypeCoilReset] = RLODefinitionState.Defined1,
		};

		/// <summary>
		/// fldPart and its GateFacade are used without a null check, so neither may be null.
		/// </summary>
		internal static RLODefinitionState GetState( FLDInterface.IFLDPart fldPart, RLODefinitionState currentRloState )
		{
			// Every branch below overwrites this default.
			var rloResult = default( RLODefinitionState );

			var gateType = fldPart.GateFacade.GateType;

			// first check if negation happened
			if( ( gateType == GateInterface.GateTypeInternal.GateTypeAND ) || ( gateType == GateInterface.GateTypeInternal.GateTypeOR ) || ( gateType == GateInterface.GateTypeInternal.GateTypeXOR )  )
			{
				// output connection of this gate is negated 
				gateType = IsOutputNegated( fldPart );
			}

			// Special case for NOT of FLD+:
			// No operation is executed, RLO is simply flipped.
			// Replace "Unknown" by more specific values like "Defined0" or "Defined1".
			if( gateType == GateInterface.GateTypeInternal.GateTypeExtendableNOT )
			{
				// Example: an AND whose TRRew output is negated, reached with Defined1, is treated
				// as NOT and gives Defined0.
				if( currentRloState == RLODefinitionState.Defined0 )
				{
					rloResult = RLODefinitionState.Defined1;
				}
				else if( currentRloState == RLODefinitionState.Defined1 )
				{
					rloResult = RLODefinitionState.Defined0;
				}
				else
				{
					// Unknown, Unchanged and Ambiguous have no value to flip, so they pass through
					// as they are.
					rloResult = currentRloState;
				}
			}
			else
			{
				// Example: CoilSet gives Defined1 whatever the incoming state is, and an OR
				// without a negated output gives Ambiguous. On a miss, TryGetValue leaves
				// rloResult at its default, which is why the fallback below assigns it again.
				var success = s_RLODefinitionSet.TryGetValue( gateType, out rloResult );
				if( !success )
				{
					// If we lack details for this specific gate, we don't know if something is changed or undefined at all. Keep current state
					rloResult = currentRloState;
				}
			}

			return rloResult;
		}

		/// <summary>
		/// Checks for the DirectOut to TRR pin. This pin is the negation.
		/// </summary>
		internal static GateInterface.GateTypeInternal IsOutputNegated( FLDInterface.IFLDPart fldPart )
		{
			// Returns a gate type, not a bool. The type is the part's own one unless the negation
			// test below succeeds.
			var gateType = fldPart.GateFacade.GateType;

			// Only AND, OR and XOR are tested, so any other gate comes back with its type
			// unchanged.
			if ( ( gateType == GateInterface.GateTypeInternal.GateTypeAND) || ( gateType == GateInterface.GateTypeInternal.GateTypeOR )|| ( gateType == GateInterface.GateTypeInternal.GateTypeXOR ) )
			{
				// The connection may be null when the pin has no connection. It counts as negation
				// only when it exists, its pin is an output and it is flagged negated.
				var connection = fldPart.AccessHelper.GetConnection( PinNames.TRRew );
				// if the connection exists and is negated and is output
				if ((connection != null) && (connection.Pin.Dir == PinDirection.Out) && (connection.Negated))
				{
					gateType = GateInterface.GateTypeInternal.GateTypeExtendableNOT;
				}
			}

			return gateType;
		}
	}
}
