using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Runs the transformation of the given transformer kind over an XML input.
    /// </summary>
    internal static class Transformer
    {
        public static void Transform<TTransformer>(XmlReader input, XmlWriter output, string programmingLanguage)
            where TTransformer : BlockTransformer, new()
        {
            new TTransformer().Transform(input, output, programmingLanguage);
        }
    }
}
