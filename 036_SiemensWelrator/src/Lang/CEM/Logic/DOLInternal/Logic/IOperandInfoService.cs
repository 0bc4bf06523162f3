/*
 * Builds the IOperandDisplayInfo for one IOperandUsage, such as those IOperandCollector returns.
 */
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic
{
    public interface IOperandInfoService
    {
        IOperandDisplayInfo GetOperandDisplayInfo(IOperandUsage operand);
    }
}
