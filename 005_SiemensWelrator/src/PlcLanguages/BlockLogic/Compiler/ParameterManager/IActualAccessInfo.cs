/*
 * Reports an access's offset, native location, size in bytes and penalty bytes, all as integers.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ParameterManager {
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    public interface IActualAccessInfo {
        int GetOffset();

        int NativeLocation { get; }

        int SizeInBytesActual { get; }

        int GetPenaltyBytes();
    }
}
