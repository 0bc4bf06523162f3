/*
 * Declares one method that receives a core object to initialize and returns nothing.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface ICustomObjectInitializer
    {
        void Initialize(ICoreObject coreObject);
    }
}
