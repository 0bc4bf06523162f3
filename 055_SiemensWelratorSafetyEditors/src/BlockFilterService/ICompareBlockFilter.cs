using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Editors.BlockFilterService
{
    /// <summary>The block filter of a compare, as the compare asks it: whether it answers for a block, and whether it filters it.</summary>
    public interface ICompareBlockFilter
    {
        bool IsResponsible(ICoreObject blockCoreObject);

        bool IsBlockFiltered(ICoreObject blockCoreObject, BlockFilterSetting blockFilter);
    }
}
