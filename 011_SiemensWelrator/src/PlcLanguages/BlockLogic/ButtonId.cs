/*
 * Integer button identifiers, where -1 means no button.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal static class ButtonId
    {
        public const int None = -1;
        public const int UDT = 0;
        public const int NVT = 1;
    }
}
