using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The block adaption service of the PLC languages (implemented by AbstractBlockAdaptionService).
    /// </summary>
    public interface IBlockAdaptionService
    {
        bool Adapt(bool adaptSource = true);
    }
}
