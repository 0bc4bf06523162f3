/*
 * Inserts propagation macros for every coded call in an instruction block whose callee has a
 * propagation local variable. Protect skips standard blocks and blocks with the FB_PG_TSI_MCAGGR
 * extension, filters the block's calls, and numbers them with InitCallNumbers. It then drives an
 * inserter from PropagationFactory in a fixed order. StartBlock runs with the first call's wiring,
 * then Insert for each call paired with the following call's wiring and number. The last call gets
 * an Insert with no follower, and FinishBlock ends the sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
	/// <summary>
	/// Represents the protector for propgation of Only-Called Failsafe Blocks.
	/// </summary>
	internal class OnlyCallPropagationProtector : ITreeProtector
	{
		public OnlyCallPropagationProtector(
			IPropagationFactory propagationFactory,
			ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory)
		{
			PropagationFactory = propagationFactory;
			SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
		}

		private IPropagationFactory PropagationFactory { get; }
		private ISupplementCachingFailsafeObjectFactory SupplementCachingFailsafeObjectFactory { get; }

		/// <summary>
		/// Gets filter mode of given protector.
		/// </summary>
		/// <value>
		/// The <see cref="TreeFilterMode" />.
		/// </value>
		public TreeFilterMode FilterMode => TreeFilterMode.OnlyGenerationNeededBlocks;

		/// <summary>
		/// Protects the specified <see cref="IInstructionBlock" />.
		/// </summary>
		/// <param name="instructionBlock">The instruction block.</param>
		public void Protect(IInstructionBlock instructionBlock)
		{
			if (instructionBlock.Block is IStandardBlock || (instructionBlock.Block is IFBlock theFObBlock
				&& theFObBlock.FBlockExtension?.BlockName == FBlockExtensions.BlockName.FB_PG_TSI_MCAGGR))
				return;
			this.Validate(instructionBlock);
			// A call is kept only if it has a coded callable that is not a multi-instance of an
			// FB_PG_TSI_MCAGGR block and whose code block reports a propagation local variable.
			// ToArray fixes the order used for pairing below.
			var calls = instructionBlock.Calls.Where(
					t => t.HasCallable && t.Callable.IsCoded && (!t.Callable.HasMultiInstance ||
						((IFCodeBlock)t.Callable.MultiInstance.Block).FBlockExtension.BlockName != FBlockExtensions.BlockName.FB_PG_TSI_MCAGGR))
				.Where(t => this.HasLocalPropagationVariable(t.Callable))
				.ToArray();
			if (calls.Length == 0)
				return;
			var propagationInserter = this.PropagationFactory.CreateOnlyCallPropagationInserter(instructionBlock);
			var callNumbers = this.InitCallNumbers(calls);
			// A block without any relevant call has already returned above, so calls[0] exists.
			propagationInserter.StartBlock(calls[0].CallWiring);
			for (var i = 0; i < calls.Length - 1; i++)
			{
				var call = calls[i];
				var followingCall = calls[i + 1];
				// Each call is paired with its successor and the successor's number. With calls A,
				// B, A this gives (A, B, 0) and (B, A, 0), followed by the last call below.
				propagationInserter.Insert(call.CallWiring, followingCall.CallWiring, callNumbers[i+1]);
			}

			var lastCall = calls[calls.Length - 1];
			// The last call has no successor, so it gets null wiring and number 0.
			propagationInserter.Insert(lastCall.CallWiring, null, 0);
			propagationInserter.FinishBlock();
		}

		private void Validate(IInstructionBlock instructionBlock)
		{
			if (instructionBlock == null)
				throw new ArgumentNullException(nameof(instructionBlock));
		}

		private bool HasLocalPropagationVariable(ICallable callable)
		{
			// The flag is read from the supplement that the caching factory creates for the
			// callee's code block.
			return SupplementCachingFailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(callable.CodeBlock.Block).HasPropagationLocalVariable;
		}

		private int[] InitCallNumbers(ICodedCall[] propagationRelevantCalls)
		{
			var callNumbers = new int[propagationRelevantCalls.Length];
			var occurancesCount = new Dictionary<ICallable, int>();
			// The walk runs backwards, so each entry counts how many later calls in the array
			// share its callable. For A, B, A, A the result is 2, 0, 1, 0, and the last occurrence
			// of a callable is always 0.
			for (int idx = propagationRelevantCalls.Length - 1; idx >= 0; idx--)
			{
				var pgCall = propagationRelevantCalls[idx].Callable;
				if (occurancesCount.ContainsKey(pgCall))
				{
					occurancesCount[pgCall] = occurancesCount[pgCall] + 1;
				}
				else
				{
					occurancesCount.Add(pgCall, 0);
				}
				callNumbers[idx] = occurancesCount[pgCall];
			}

			return callNumbers;
		}
	}
}
