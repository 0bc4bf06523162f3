/*
 * Records writes of evtalinble values together with their calculation contexts. For each value it
 * answers the last context written before the jump label and the last written inside the jump
 * label block.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IJumpLabelVariableWriteContextState
    {
        void SetWrite(IEvtalinbleValue element, ICalculationContext calculationContext);

        ICalculationContext GetLastWrittenContextBeforeJumpLabelOf(IEvtalinbleValue externalGlobal);

        ICalculationContext GetLastWrittenContextInJumpLabelBlockOf(IEvtalinbleValue externalGlobal);
        void Close();
        IEnumerable<IEvtalinbleValue> GetAllWrittenGlobalValuesExcept(IEnumerable<IEvtalinbleValue> exceptContextElements);
        IClosedAllowedVariableContextStateManipulation ClosedAllowedVariableContextStateManipulation { get; }
    }
}
