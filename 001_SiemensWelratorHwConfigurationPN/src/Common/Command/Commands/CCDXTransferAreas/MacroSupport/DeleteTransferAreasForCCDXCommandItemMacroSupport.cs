/*
 * Writes the macro line that re-creates one item of the delete transfer areas command. Unlike the
 * create variant, it checks the writer before the index; index 0 is accepted.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas.MacroSupport
{
    using System;
    using System.IO;

    internal class DeleteTransferAreasForCCDXCommandItemMacroSupport : ICommandMacroItemSupport
    {
        protected internal string MacroText
        {
            get { return " = deleteTransferAreasForCCDXCommand.AddDeleteTransferAreasForCCDXCommandItem();"; }
        }

        public void CreateMacro(int index, StreamWriter streamWriter)
        {
            if (streamWriter == null)
            {
                throw new ArgumentNullException("streamWriter");
            }

            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "index must greater than 0");
            }

            // Example: index 1 gives "var DeleteTransferAreasForCCDXCommandItem1  =
            // deleteTransferAreasForCCDXCommand.AddDeleteTransferAreasForCCDXCommandItem();".
            streamWriter.WriteLine(string.Format("var DeleteTransferAreasForCCDXCommandItem{0} {1}", index, MacroText));
        }
    }
}
