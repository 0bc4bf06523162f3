/*
 * Declares writing one item's macro text to a StreamWriter, given the item's index.
 */
using System.IO;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command
{
    internal interface ICommandMacroItemSupport
    {
        void CreateMacro(int index, StreamWriter streamWriter);
    }
}
