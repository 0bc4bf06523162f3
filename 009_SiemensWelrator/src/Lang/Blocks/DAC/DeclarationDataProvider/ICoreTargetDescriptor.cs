/*
 * Reports whether a core target is a controller target or a card reader.
 */
using Siemens.Welrator.Lang.SwTarget.DOLExternal;

namespace Siemens.Welrator.Lang.Blocks.DAC.DeclarationDataProvider
{
    internal interface ICoreTargetDescriptor
    {
        bool IsControllerTarget { get; }
        bool IsCardReader { get; }
    }
}
