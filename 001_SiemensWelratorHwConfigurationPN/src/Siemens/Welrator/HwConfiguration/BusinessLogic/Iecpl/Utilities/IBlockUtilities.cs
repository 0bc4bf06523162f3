using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl.Utilities
{
    /// <summary>Block numbers of a controller's program the hardware configuration asks for (e.g. for the DBs it creates).</summary>
    public interface IBlockUtilities
    {
        /// <summary>The first free DB number from fromNumber upward.</summary>
        int GetNextFreeDbNumber(ICoreObject controllerTarget, int fromNumber);

        /// <summary>The first free DB number from fromNumber downward.</summary>
        int GetPreviousFreeDbNumber(ICoreObject controllerTarget, int fromNumber);
    }
}
