/*
 * Classifies a call as unknown, direct or indirect.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call
{
    enum CallType
    {
        Unknown,
        Direct,
        Indirect
    }
}
