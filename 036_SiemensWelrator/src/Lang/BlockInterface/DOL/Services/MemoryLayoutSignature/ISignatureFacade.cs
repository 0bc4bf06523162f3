/*
 * Yields ulong signatures for a block: a structure signature through two overloads, taking either
 * an ICoreObject or an IBusinessLogicObject, and a caller signature taken from an ICoreObject
 * only.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature
{
    public interface ISignatureFacade
    {
        ulong GetStructureSignature(ICoreObject coreObject);

        ulong GetCallerSignature(ICoreObject coreObject);

        ulong GetStructureSignature(IBusinessLogicObject iecplObject);
    }
}
