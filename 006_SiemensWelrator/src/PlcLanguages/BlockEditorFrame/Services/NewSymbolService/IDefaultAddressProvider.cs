/*
 * Internal provider of four default address strings for input, memory, timer and counter. Unlike
 * the five AddressType kinds, it has no default for output.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    internal interface IDefaultAddressProvider
    {
        string DefaultInputAddress { get; }
        string DefaultMemoryAddress { get; }
        string DefaultTimerAddress { get; }
        string DefaultCounterAddress { get; }
    }
}
