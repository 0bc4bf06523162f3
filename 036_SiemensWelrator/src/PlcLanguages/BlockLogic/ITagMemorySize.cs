/*
 * Reads the load and retain memory sizes of the tags of a target, and persists the load memory
 * size for a PLC info object.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface ITagMemorySize
    {
        /// <summary>
        /// tagTypes is a flags value, so several kinds can be passed together, for example
        /// TagType.All.
        /// </summary>
        long GetTagLoadMemorySize(ICoreObject target, TagType tagTypes);
        void PersistTagLoadMemorySize(VELVOTROInfo plc, TagType tagTypes);
        long GetTagRetainMemorySize(ICoreObject target, TagTypeRetain tagTypes);
    }
}
