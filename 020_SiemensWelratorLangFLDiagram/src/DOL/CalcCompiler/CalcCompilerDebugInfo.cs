using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler
{
	/// <summary>
	/// Debug info for the CalcCompiler.
	/// </summary>
	internal class CalcCompilerDebugInfo : ICalcCompilerDebugInfo
	{
		#region Properties definition

		/// <summary>
		/// Keyed by wire UID; storing the same UID again replaces the earlier operand and also
		/// resets its callback.
		/// </summary>
		private IDictionary<int, IConvertibleOperand> ConvertibleOperands
		{
			get;
		} = new Dictionary<int, IConvertibleOperand>();

		private IDictionary<int, AfterConvertCallback> ConvertCallbacks
		{
			get;
		} = new Dictionary<int, AfterConvertCallback>();

		/// <summary>
		/// Wire UIDs whose operand has already been finalized, so finalizing runs at most once per
		/// wire.
		/// </summary>
		private ISet<int> FinalizedOperands
		{
			get;
		} = new HashSet<int>();
		#endregion Properties definition

		#region Methods definition
		
		/// <summary>
		/// Store IConvertibleOperand in the debug info.
		/// </summary>
		public void StoreConvertibleOperand(int wireUid, IConvertibleOperand operand)
		{
			// Both maps are written together, so a stored UID always has an entry in each and
			// later lookups do not throw.
			this.ConvertibleOperands[wireUid] = operand;
			this.ConvertCallbacks[wireUid] = operand.AfterConvertCallback;
		}

		/// <summary>
		/// Get IConvertibleOperand based on wire UID.
		/// </summary>
		public IConvertibleOperand GetConvertibleOperand(int wireUid)
		{
			// Throws KeyNotFoundException for a UID that was never stored.
			return this.ConvertibleOperands[wireUid];
		}

		/// <summary>
		/// Get IAfterConvertCallback based on wire UID.
		/// </summary>
		public AfterConvertCallback GetConvertCallback(int wireUid)
		{
			// The entry is kept with a null value rather than removed, so a second call for the
			// same UID returns null instead of throwing; callers must handle null.
			AfterConvertCallback callback = this.ConvertCallbacks[wireUid];

			// We should only trigger AfterConvertCallback once. We need to null it after using it. 
			this.ConvertCallbacks[wireUid] = null;

			return callback;
		}

		/// <summary>
		/// Finalize convert of IConvertibleOperand to IPlusOperand and attach RLO to the IPlusOperand.
		/// </summary>
		public void FinalizeConvertAndAttachRlo(int wireUid)
		{
			// Repeated calls for the same wire return early, so the operand's finalize and RLO
			// attach happen only once.
			if (this.FinalizedOperands.Contains(wireUid))
			{
				return;
			}

			IConvertibleOperand operand = this.GetConvertibleOperand(wireUid);
			operand.FinalizeConvertAndAttachRlo();
			// The UID is recorded only after the operand call returns, so if finalizing throws, a
			// later call tries again.
			this.FinalizedOperands.Add(wireUid);
		}

		#endregion Methods definition
	}
}
