/*
 * Declares node information that exposes only a read-only text.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

[PublicUse()]
public interface IBrivobexPragmaNodeInfo
{
    string Text { get; }
};
