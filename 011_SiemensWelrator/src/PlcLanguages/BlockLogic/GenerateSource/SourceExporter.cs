using System.Collections.Generic;
using System.IO;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    /// <summary>
    /// Writes the source text of the blocks into one file, in the order given: each block's text is the syntactical
    /// text its business logic object writes (code blocks, data blocks and user types alike), followed by an empty
    /// line. An existing file is overwritten.
    /// </summary>
    internal class SourceExporter : ISourceExporter
    {
        public void ExportSourceText(IEnumerable<ICoreObject> sortedList, string filepath)
        {
            IIecplBusinessLogicFacade utilities = IecplUtilitiesFacade.Instance;
            using (var writer = new StreamWriter(filepath, false, Encoding.UTF8))
            {
                foreach (ICoreObject coreObject in sortedList)
                {
                    var block = (IIECPLObject)utilities.GetBusinessLogicBlock(coreObject);
                    writer.WriteLine(block.SyntacticalText);
                    writer.WriteLine();
                }
            }
        }
    }
}
