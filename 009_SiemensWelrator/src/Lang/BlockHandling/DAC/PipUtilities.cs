using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOL;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockHandling.DAC
{
    /// <summary>
    /// Reads and writes the allowed process image partitions (PIPs) of a synchronous cycle OB, kept in a binary blob,
    /// through <see cref="OBEventUtilities"/>.
    /// </summary>
    internal sealed class PipUtilities : IPipUtilities
    {
        public List<uint> GetPipListFromBinaryBlob(CoreBlob binaryBlob) => OBEventUtilities.GetPipListFromBinaryBlob(binaryBlob);

        public CoreBlob InitializeBinaryBlobFromPipList(List<uint> pipList) => OBEventUtilities.InitializeBinaryBlobFromPipList(pipList);
    }
}
