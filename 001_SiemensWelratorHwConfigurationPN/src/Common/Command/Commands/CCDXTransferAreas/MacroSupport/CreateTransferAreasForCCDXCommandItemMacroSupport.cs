/*
 * Writes the macro line that re-creates one item of the create transfer areas command. The index
 * is checked before the stream writer, so a negative index throws even when the writer is null.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas.MacroSupport
{
    using System;
    using System.IO;

    internal class CreateTransferAreasForCCDXCommandItemMacroSupport : ICommandMacroItemSupport
    {
        protected internal string MacroText
        {
            get { return " = createTransferAreasForCCDXCommand.AddCreateTransferAreasForCCDXCommandItem();"; }
        }

        public void CreateMacro(int index, StreamWriter streamWriter)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "index must greater than 0");
            }

            if (streamWriter == null)
            {
                throw new ArgumentNullException("streamWriter");
            }

            // Example: index 0 gives "var CreateTransferAreasForCCDXCommandItem0  =
            // createTransferAreasForCCDXCommand.AddCreateTransferAreasForCCDXCommandItem();".
            streamWriter.WriteLine(string.Format("var CreateTransferAreasForCCDXCommandItem{0} {1}", index, MacroText));
        }
    }
}
