/*
 * Extension that maps a block-interface section to the pin direction used by diagram pins. Input
 * and InOut map to Input and Inout, Output and Return both map to Output, and None, Static and
 * Temp give Undefined.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    internal static class SectionToPinDirection
    {
        internal static PinDirection ToPinDirection(this Section section)
        {
            PinDirection direction = PinDirection.Undefined;
            // Any section value not listed keeps the initial Undefined.
            switch (section)
            {
                case Section.None:
                case Section.Static:
                case Section.Temp:
                    direction = PinDirection.Undefined;
                    break;
                case Section.Input:
                    direction = PinDirection.Input;
                    break;
                case Section.Output:
                case Section.Return:
                    direction = PinDirection.Output;
                    break;
                case Section.InOut:
                    direction = PinDirection.Inout;
                    break;
            }
            return direction;
        }
    }
}
