using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// Calculates the debug value of an area-crossing address (ARef) from its address area and its offset;
    /// the area may be null where the address names no area.
    /// </summary>
    public interface IAddress
    {
        IDebugValue CalculateARef(IDebugValue area, IDebugValue offset);
    }
}
