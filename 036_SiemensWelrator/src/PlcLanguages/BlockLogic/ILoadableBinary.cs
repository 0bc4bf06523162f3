using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The loadable binary of the PLC languages (implemented by ClassicLoadableBinary).
    /// </summary>
    public interface ILoadableBinary
    {
        void Dispose();
    }
}
