/*
 * Consistency provider for migration: CanDo says whether an ISplObjectInfo is handled, and Do and
 * DoLowLevel run the check with the consistency service, each returning a bool.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Consistency
{
    public interface ICheckOnMigrate : IConsistencyProvider
    {
        bool Do(ISplObjectInfo splObject, ICheckConsistencyService service);

        bool DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service);
        bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService);
    }
}
