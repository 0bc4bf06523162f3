/*
 * Groups debug-info expand actions so they can be driven as one unit. Copy-in and copy-out events
 * go to every registered action in the order the actions were added, and each enable query reports
 * true if any action reports true.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal class CallExpandDiActionList : ICallExpandDiActionList
    {
        private ICollection<ICallExpandDiAction> Actions { get; } = new List<ICallExpandDiAction>();

        public void Add(ICallExpandDiAction callExpandDiAction)
        {
            // Null is rejected so the loops and Any queries never meet a null entry; duplicates
            // are kept and would be notified twice.
            if (callExpandDiAction == null)
            {
                throw new System.ArgumentNullException("callExpandDiAction");
            }

            Actions.Add(callExpandDiAction);
        }

        public void OnCopyIn(CallParameterExpandDiActionParams parameters)
        {
            foreach (ICallExpandDiAction action in Actions)
            {
                action.OnCopyIn(parameters);
            }
        }

        public void OnCopyOut(CallParameterExpandDiActionParams parameters)
        {
            foreach (ICallExpandDiAction action in Actions)
            {
                action.OnCopyOut(parameters);
            }
        }

        public bool HasDisabledEno(int compileUnitId, int callInfoUid)
        {
            // With no actions registered, Any yields false, so the call counts as not disabled.
            return Actions.Any(a => a.HasDisabledEno(compileUnitId, callInfoUid));
        }

        public bool HasDisabledEn(int compileUnitId, int callInfoUid)
        {
            return Actions.Any(a => a.HasDisabledEn(compileUnitId, callInfoUid));
        }
    }
}
