/*
 * Public view of one software target: its id bytes, name, PLC-kind flags, and configuration and
 * invariant type names.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.SwTarget.Core.DOL.Interfaces
{
    public interface ISwTargetPrivate
    {
        byte[] Id { get; }
        string Name { get; }
        bool IsClassicPlc { get; }
        bool IsVPlc { get; }
        string ConfigObjectTypeName { get; }
        string InvariantTypeName { get; }
    }
}
