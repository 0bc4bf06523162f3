using System;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The transformation of a compile unit's external XML into the exported text of its
    /// programming language. No language here has a transformation of its own, so the external
    /// XML is written as it is, for every language.
    /// </summary>
    internal class BlockTransformer
    {
        public void Transform(XmlReader input, XmlWriter output, string programmingLanguage)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));
            if (output == null)
                throw new ArgumentNullException(nameof(output));

            output.WriteNode(input, true);
        }
    }
}
