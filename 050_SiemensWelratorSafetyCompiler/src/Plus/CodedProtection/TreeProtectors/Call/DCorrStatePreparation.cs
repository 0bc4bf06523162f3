/*
 * Records how each call instruction with a callable in one block changes which IBlockEvtalinble
 * items are called and how, then rewinds the DCorrState to its first sub-state. For each call it
 * opens a sub-state tagged with the instruction, marks the called instance Direct and each deep
 * call reference Indirect, moves over the call and merges those marks into the current map.
 */
using System.Linq;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call
{
    internal class DCorrStatePreparation:IDCorrBlockSupplier
    {
        public void Supply(IInstructionBlock instructionBlock, IDCorrState dCorrState)
        {
            // Disposing the recorder at the end of the using stops recording, which AllStates and
            // therefore MoveToBeginning require.
            using (var recorder = dCorrState.Record())
            {
                foreach (var genericInstruction in instructionBlock
                   .OfType<IGenericInstruction>()
                   .Where(x => x.IsCall &&
                               x.CallParameter.Value.HasCallable))
                {
                    recorder.MoveTo(genericInstruction);
                    MarkNextCall(recorder, genericInstruction);
                    // Starts the after-call sub-state, so the marks above stay in the tagged
                    // sub-state's next map while the push below changes only the new one.
                    recorder.MoveOver(genericInstruction);

                    recorder.PushNextCallsAsCurrent();
                }
            }

            dCorrState.MoveToBeginning();
        }

        private void MarkNextCall(IDCorrStateRecorder recorder, IGenericInstruction genericInstruction)
        {
            var calledInstanceToProtect = genericInstruction.CallParameter.Value.Callable;
            recorder.MarkNextCallTypeOf(calledInstanceToProtect, CallType.Direct);
            foreach (var blockEvtalinble in calledInstanceToProtect.CallContext.CallReferencesDeep)
            {
                recorder.MarkNextCallTypeOf(blockEvtalinble, CallType.Indirect);
            }
        }
       
    }
}
