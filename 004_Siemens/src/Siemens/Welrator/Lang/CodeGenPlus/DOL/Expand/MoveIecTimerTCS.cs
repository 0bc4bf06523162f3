using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Moves the IEC timer TCSs that stand right before the statement they are linked to (their real
    /// statement) behind that statement, keeping their order.
    /// </summary>
    internal class MoveIecTimerTCS : IMoveIecTimerTCS
    {
        public void MoveIEC_TimerTCS(IList<IBaseStatement> plusStatements, int index, ParameterManager parameterManager)
        {
            IPlusStatement plusStatement = plusStatements[index] as IPlusStatement;
            if (plusStatement == null)
            {
                return;
            }

            int first = index;
            while (first > 0
                && plusStatements[first - 1] is IPlusStatement tcs
                && PlusExpandUtilities.IsIECTimerTCS(tcs)
                && tcs.RealStatUId == plusStatement.UId)
            {
                first--;
            }

            // The statement goes in front of its TCSs, which thereby follow it in their old order.
            if (first < index)
            {
                plusStatements.RemoveAt(index);
                plusStatements.Insert(first, plusStatement);
            }
        }
    }
}
