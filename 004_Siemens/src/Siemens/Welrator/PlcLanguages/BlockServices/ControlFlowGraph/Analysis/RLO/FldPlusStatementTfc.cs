namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.RLO
{
	using System;
	using FLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
	using Framework = Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
	
	/// <summary>
	///  Statement transfer function calulator for Fld statements
	/// </summary>
	internal class FldPlusStatementTfc : BlockServices.ControlFlowGraph.Analysis.Base.IStatementTransferFunctionCalculator<RLODefinitionState>
	{
		/// <summary>
		/// Calculates the transferfunction for the given statement
		/// </summary>
		/// <param name="statement"></param>
		/// <param name="currentTransferFunctionResult"></param>
		/// <returns></returns>
		public RLODefinitionState CalculateTransferFunction( Framework.IAnalyzerStatement statement, RLODefinitionState currentTransferFunctionResult )
		{
			// A null statement is rejected before it is dereferenced.
			if( statement == null )
			{
				throw new ArgumentNullException( nameof( statement ) );
			}

			// The statement must carry an FLD part; that part is what the gate table looks up.
			var fldPart = statement.GetLanguageSpecificRepresentation<FLDInterface.IFLDPart>();
			return FldRLOInstructionTable.GetState( fldPart, currentTransferFunctionResult );
		}
	}
}
