/*
 * Supplies what is needed to build debug values: address-format definitions, the mnemonic, the
 * PLC's native byte order and a value formatter. It also offers factories for debug values from
 * raw device bytes or a constant, debug data addresses, init info and endian buffers.
 */
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    public interface IDebugValueDependencyResolver
    {
        IDebugDataAddressFormatDefinitions DebugDataAddressFormatDefinitions { get; }

        Mnemonic Mnemonic { get; }

        bool IsNativeBigEndianPLC { get; }

        IValueFormatterInternal ValueFormatter { get; }

        /// <summary>
        /// Both overloads take an optional nullable mnemonic, so callers may omit it and pass null.
        /// </summary>
        IDebugValue CreateNewDebugValueFromDebugDevice(byte[] buffer, Mnemonic? mnemonic = null);

        IDebugValue CreateNewDebugValueFromDebugDevice(IConstant constant, Mnemonic? mnemonic = null);

        IDebugDataAddress GetNewDebugDataAddress();

        IInitInfo CreateNewIInitInfo();

        byte[] GetImmediateLongTableFromBinary();

        ITisEndianBuffer CreateNewEndianBuffer(bool little);
    }
}
