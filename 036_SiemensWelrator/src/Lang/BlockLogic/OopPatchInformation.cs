/*
 * Pairs a block identifier string with an unsigned offset value.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic
{
    public struct OopPatchInformation
    {
        public string Block { get; set; }
        public uint Offset { get; set; }
    }
}
