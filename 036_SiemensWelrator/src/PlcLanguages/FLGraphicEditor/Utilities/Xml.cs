namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities
{
    /// <summary>
    /// The graphic editor's own encoding of texts it stores in XML: the XML special characters become
    /// entities, before the writer escapes the text once more; <see cref="DecodeString"/> reverses it
    /// after the reader has resolved the standard entities.
    /// </summary>
    public static class Xml
    {
        public static string EncodeString(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
        }

        public static string DecodeString(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
        }
    }
}
