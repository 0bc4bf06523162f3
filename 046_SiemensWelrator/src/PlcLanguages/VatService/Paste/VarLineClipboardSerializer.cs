/*
 * Converts clipboard var lines to XML text and back. Serialize first collects every line's comment
 * into a dictionary, then writes the lines' storages and those comments through
 * VarItemXmlProcessing; Deserialize reads the storages and then the comments from the same reader
 * and attaches each comment to the storage whose UId matches its key.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.VatService.Paste
{ //Openness
    internal class VarLineClipboardSerializer : IVarLineClipboardSerializer
    {
        #region IVarLineClipboardSerializer Implementation

        public string Serialize(IEnumerable<IVarLineClipboardSource> lines)
        {
            StringBuilder writerStr = new StringBuilder();
            // The writer buffers output, so writerStr must only be read after the using block has
            // disposed and flushed it, as done at the return.
            using (XmlWriter outputWriter = XmlWriter.Create(writerStr))
            {
                // converts comment options again and saves it in dictionary
                IDictionary<int, ICoreTextDataAccess> comments = GetLineComments(lines);
                // Select is lazy; lines is enumerated a second time when WriteXmlItems iterates
                // this sequence, so the source must support repeated enumeration.
                IEnumerable<IVarLineStorage> varLineStorages = 
                    System.Linq.Enumerable.Select(lines, clipboardSource => clipboardSource.Storage);
                VarItemXmlProcessing.WriteXmlItems(outputWriter, varLineStorages, comments);
            }
            return writerStr.ToString();
        }

        /// <summary>
        /// Collects the comments of the given lines in a dictionary.
        /// </summary>
        /// <param name="lines">lines that provide their comments</param>
        /// <returns>comments of the lines</returns>
        private IDictionary<int, ICoreTextDataAccess> GetLineComments(IEnumerable<IVarLineClipboardSource> lines)
        {
            Dictionary<int, ICoreTextDataAccess> lineComments = new Dictionary<int, ICoreTextDataAccess>();
            foreach (IVarLineClipboardSource line in lines)
            {
                // Each line adds its own entry to the shared dictionary; Deserialize later matches
                // the keys against line UIds.
                line.ProvideComment(lineComments);
            }
            return lineComments;
        }

        public IList<IVarLineStorage> Deserialize(string xmlString, IVarTableStorage targetTableStorage)
        {
            IList<IVarLineStorage> varLineStorages;

            using (StringReader stringReader = new StringReader(xmlString))
            using (XmlReader xmlReader = XmlReader.Create(stringReader))
            {//retrieving the var line storages
                // Both reads share one forward-only reader, so the items are read first and the
                // comments from wherever the reader then stands.
                varLineStorages = VarItemXmlProcessing.ReadXmlItems(xmlReader,
                    null,
                    () => targetTableStorage,
                    null);

                //retrieving the comments
                IDictionary<int, ICoreTextDataAccess> uidCommentMap = VarItemXmlProcessing.ReadXmlComments(
                    xmlReader, () => VatCommentFactory.CreateCommentAttribute(targetTableStorage.CoreObject.Context, multiLine: false));

                //assigning the comments to the var line storages
                foreach (IVarLineStorage varLineStorage in varLineStorages)
                {
                    ICoreTextDataAccess commentAttribute = null;
                    // Storages without a comment entry keep their existing Comment; the comment
                    // attributes were created single-line in the target table's context.
                    if (uidCommentMap.TryGetValue(varLineStorage.UId, out commentAttribute))
                    {
                        varLineStorage.Comment = commentAttribute;
                    }
                }
            }
            return varLineStorages;
        }
        #endregion
    }
}
