/*
 * Prepares a newly user-created code block through one method that takes that ICodeBlock.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal
{
    public interface ICemBlockInitService
    {
        void InitializeNewUserCreatedCemBlock(ICodeBlock cemCodeBlock);
    }
}
