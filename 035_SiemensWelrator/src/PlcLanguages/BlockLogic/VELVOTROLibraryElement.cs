/*
 * Pairs a library core object with the core object for its data type.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{    
    [PublicUse]
    public interface VELVOTROLibraryElement
    {
        ICoreObject CoreObject { get; }
        ICoreObject Datatype { get; }
    }
}
