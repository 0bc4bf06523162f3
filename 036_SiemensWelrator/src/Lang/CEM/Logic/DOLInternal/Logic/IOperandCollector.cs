/*
 * Returns IOperandUsage items for a root model element, restricted by an OperandFilter value.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic
{
    public interface IOperandCollector
    {
        IEnumerable<IOperandUsage> GetOperands(IModelElement rootElement, OperandFilter operandFilter);
    }
}
