/*
 * Answers whether an object needs compiling; the Try forms split having an answer (the return
 * value) from the answer itself (the out value).
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Consistency.Facade
{
    public interface IMakeInformation
    {
        bool NeedsToBeCompiled(ICoreObject splCoreObject);
        bool TryGetNeedsToBeCompiled(ICoreObject splCoreObject, out bool splCoreObjectNeedsToBeCompiled);
        bool TryGetNeedsToBeCompiled(IIECPLObject splObject, out bool splObjectNeedsToBeCompiled);
    }
}
