/*
 * Fails the compile when a user know-how protected block still carries invalid block references
 * that its plain counterpart does not explain. It collects the FBlocks of all extension blocks
 * marked as know-how protected plain code. Coded blocks whose plain block is missing or unlocked
 * are skipped, as are those whose plain block itself has invalid references. Each remaining block
 * sends one error per invalid reference. The message and its parameters depend on whether the
 * reported block is the protected block itself or a separate plain block.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks
{
    internal class CheckForUncopiedIdbBlocksInUserKnowHowProtectedBlocks : PreCompileConditionCheckBase
    {
	    public CheckForUncopiedIdbBlocksInUserKnowHowProtectedBlocks(ICompileFeedback compileFeedback)
		    : base(compileFeedback)
	    { }

        public override CompileReturnValue Check(IFCpu fCpu)
        {
            if (CpuContainsKhpBlocksWithUncopiedIdbBlocks(fCpu))
            {
                return CompileReturnValue.ErrorDuringCompile;
            }
			
            return CompileReturnValue.OK;
        }

		private bool CpuContainsKhpBlocksWithUncopiedIdbBlocks(IFCpu fCpu)
		{
			// ToList materialises the query, so Any and the loop below do not evaluate it twice.
			IEnumerable<IFCodeBlock> lockedKhpBlocksContainingInvalidIdbReferences = fCpu.FailsafeProgram
				.GetAllFExtensionBlocks()
				.Where(t => t.IsPlainCodeBlockUserKnowHowProtected)
				.Select(t => t.FBlock)
				.OfType<IFCodeBlock>()
				.ToList();
			
			var hasKhpBlocksContainingInvalidIdbReferences = false;

			if (lockedKhpBlocksContainingInvalidIdbReferences.Any())
			{
				foreach (IFCodeBlock lockedKhpBlock in lockedKhpBlocksContainingInvalidIdbReferences)
				{
					// Both helpers return false for a block without a coded extension, so such a
					// block is never skipped here.
					if (!IsCodedWithUnlockedPlainOrInvalid(lockedKhpBlock) && !HasPlainOfCodedInvalidReferences(lockedKhpBlock))
					{
						IFBlock plainBlock = GetPlainBlock(lockedKhpBlock);
					
						foreach (IFBlockReference invalidBlockReference in lockedKhpBlock.InvalidBlockReferences)
						{
							// A new CPU section is built for each entry, and every invalid
							// reference gets its own error: a block with three invalid references
							// sends three entries.
							IFeedbackEntry feedbackOuter =
								FeedbackEntryFactory.CreateFeedbackEntry(
									FeedbackEntryFactory.CreateCpuSection(FeedbackType.FeedbackCheck, fCpu),
									Automation.CommonServices.MessageClass.Error,
									GetFeedbackMessage(plainBlock.Equals(lockedKhpBlock)),
									plainBlock,
									FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(plainBlock),
									GetFeedbackMessageParams(plainBlock.Equals(lockedKhpBlock), plainBlock, invalidBlockReference).ToArray());
						
							CompileFeedback.Send(new[] { feedbackOuter });
							hasKhpBlocksContainingInvalidIdbReferences = true;
						}
					}
				}
			}

			return hasKhpBlocksContainingInvalidIdbReferences;
		}

		private bool HasPlainOfCodedInvalidReferences(IFCodeBlock lockedKhpBlock)
		{
			if (lockedKhpBlock.FBlockExtension is IFCodedBlock coded)
			{
				// Only a coded block that has a plain block can return true here, and only when
				// that plain block, read as a code block, has at least one invalid reference.
				return coded.HasPlainBlock && coded.PlainBlock.GetFBlock<IFCodeBlock>().InvalidBlockReferences.Any();
			}

			return false;
		}

		private FeedbackMessage GetFeedbackMessage(bool isPlain)
		{
			if (isPlain)
			{
				return FeedbackMessage.ProtectedBlockUncopiedInvalidIdbBlocksOnPlain;
			}
			
			return FeedbackMessage.ProtectedBlockUncopiedInvalidIdbBlocksOnProtected;
		}

		/// <summary>
		/// The block name is always yielded; the invalid reference's name is added only when
		/// isPlain is true.
		/// </summary>
		private IEnumerable<object> GetFeedbackMessageParams(bool isPlain, IFBlock plainBlock, IFBlockReference invalidBlockReference)
		{
			yield return plainBlock.Name;

			if (isPlain)
			{
				yield return invalidBlockReference.Name;
			}	
		}
		
		/// <summary>
		/// Falls back to the protected block when it has no coded extension or its plain block's
		/// FBlock is null, so the result is not null.
		/// </summary>
		private IFBlock GetPlainBlock(IFCodeBlock lockedKhpBlock)
		{
			IFBlock returnValue = null;

			if (lockedKhpBlock.FBlockExtension is IFCodedBlock coded)
			{
				returnValue = coded.PlainBlock.FBlock;
			}

			if (returnValue == null)
			{
				returnValue = lockedKhpBlock;
			}

			return returnValue;
		}

		/// <summary>
		/// True for a coded block with no plain block, or with a plain block that is know-how
		/// protected but unlocked; such blocks are not reported.
		/// </summary>
		private bool IsCodedWithUnlockedPlainOrInvalid(IFCodeBlock lockedKhpBlock)
		{
			if (lockedKhpBlock.FBlockExtension is IFCodedBlock coded)
			{
				return !coded.HasPlainBlock || coded.IsPlainCodeBlockUserKnowHowProtectedAndUnLocked;
			}
			
			return false;
		}
	}
}
