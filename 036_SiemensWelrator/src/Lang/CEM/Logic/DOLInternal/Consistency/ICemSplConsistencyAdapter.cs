/*
 * CanCheck tells whether a code block is accepted. CheckBlock logs through the given logger and
 * message provider, with flags to repair and to restrict the run to transaction checks.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Consistency
{
    public interface ICemSplConsistencyAdapter
    {
        bool CanCheck(ICodeBlock codeBlock);

        void CheckBlock(ICodeBlock cemCodeBlock, ICheckConsistencyLogger logger, IConsistencyMessageProvider messageProvider, bool repair, bool onlyTransactionChecks);
    }
}
