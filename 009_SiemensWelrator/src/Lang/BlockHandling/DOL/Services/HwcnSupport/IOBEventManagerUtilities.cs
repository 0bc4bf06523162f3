/*
 * Exposes a code block and a boolean check-and-adapt operation that is told whether it runs within
 * compile.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport
{
    internal interface IOBEventManagerUtilities
    {
        IPlusCodeBlock PlusCodeBlock { get; }
        bool CheckAndAdaptOBInstance(bool withinCompile);
    }
}
